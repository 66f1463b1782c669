/*
 * Builds the scenery into shared state: a main-menu scenery object, one stored scenery per level
 * whose Detail child is the only object its EnviroLod may disable, a SceneStreaming wired to the
 * camera manager's camera and transform, four rock SceneryObjects, and a lantern and flag under
 * the ship. BuildWorld reads gm, camManager and ship, so each must be set before it runs. Tank
 * builds a separate demo: a MainCamera, a tank with trails, a translator and a weapon firing a
 * configured projectile prefab.
 */
using UnityEngine;
using PigeonCoopToolkit.Effects.Trails;

/// <summary>
/// The world round the tracks: the menu scenery, each level's scenery prefab with its low-end
/// list, streamed scenery objects and the small scene parts; and the tank demo scene.
/// </summary>
public static partial class Scene
{
    static void BuildWorld()
    {
        gm.mainMenuScenery = Go("MainMenuScenery");
        // One slot per index 0 to 7; the name comes from casting the index to Level, so it shows
        // that enum's member name, or the bare number when Level has no member for it (index 3
        // with none gives "Scenery_3").
        gm.environmentScenery = new GameObject[8];
        for (int i = 0; i < gm.environmentScenery.Length; i++)
        {
            GameObject scenery = Go("Scenery_" + (Level)i);
            GameObject detail = Go("Detail", scenery.transform);
            Add<EnviroLod>(scenery).objectsToDisable = new[] { detail };
            gm.environmentScenery[i] = Prefab(scenery);
        }

        SceneStreaming streaming = Add<SceneStreaming>(Go("SceneStreaming"));
        streaming.cam = camManager.cam;
        streaming.camT = camManager.transform;
        Vector3[] rocks = { new Vector3(60, 0, 20), new Vector3(70, 0, 90), new Vector3(-220, 0, 60), new Vector3(-80, 0, 230) };
        for (int i = 0; i < rocks.Length; i++)
        {
            GameObject rock = Go("Rock" + i, null, rocks[i]);
            SceneryObject so = Add<SceneryObject>(rock);
            so.t = rock.transform;
            so.r = Mesh(rock, new Vector3(10, 10, 10));
        }

        FlickeringLight lantern = Add<FlickeringLight>(Go("Lantern", ship.transform, new Vector3(0, 6, -8)));
        lantern.speed = 2f;
        lantern.minIntensity = 0.5f;
        lantern.maxIntensity = 1.5f;
        Add<Light>(lantern.gameObject);
        GameObject flag = Go("Flag", ship.transform, new Vector3(0, 12, 0));
        Anim(flag, Clip("Wave", 1f, true)).defaultState = "Wave";
        Add<AnimationOffsetStart>(flag);
    }

    public static void Tank()
    {
        GameObject cam = Go("Camera", null, new Vector3(0, 10, -15), new Vector3(30, 0, 0));
        cam.tag = "MainCamera";
        Add<Camera>(cam);
        GameObject tank = Go("Tank");
        TankAlwaysForward forward = Add<TankAlwaysForward>(tank);
        forward.TrailMaterial = new Material("TankTrail");
        forward.Speed = 0.1f;
        forward.TrailSpeed = 0.05f;
        TankTranslator translator = Add<TankTranslator>(tank);
        translator.TranslateDistance = 2f;
        translator.TrailTranslationEnabled = true;
        Add<Trail>(Go("TrailLeft", tank.transform, new Vector3(-1, 0, -1)));
        Add<Trail>(Go("TrailRight", tank.transform, new Vector3(1, 0, -1)));
        TankWeaponController weapon = Add<TankWeaponController>(tank);
        Add<Animation>(tank).clip = Clip("Fire", 0.5f);
        weapon.Nozzle = Go("Nozzle", tank.transform, new Vector3(0, 1, 2)).transform;
        GameObject shell = Go("Projectile");
        TankProjectile projectile = Add<TankProjectile>(shell);
        projectile.Speed = 20f;
        projectile.Lifetime = 1f;
        // Speed and Lifetime are set on shell before Prefab is called on it, and the weapon keeps
        // the TankProjectile found on Prefab's result, cast from the untyped GetComponent(Type).
        weapon.ProjectilePrefab = (TankProjectile)Prefab(shell).GetComponent(typeof(TankProjectile));
    }
}
