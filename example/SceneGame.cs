/*
 * Game assembles the whole game scene in a fixed order. It builds prefabs first, then the managers
 * with the GameScripter's level lists, audio, localisation and low-end settings, then the ship,
 * camera, cannons, tracks, flying courses, UI and world, and GameManager's tuning last. The static
 * fields keep objects built early so later steps can wire to them, which is why the order matters.
 * BuildCamera parents objects under the ship, BuildFlying reads the cannon array, and
 * ConfigureGameManager relies on EnemyManager and FlyingModeGame already existing. Other objects
 * are found again by name through Engine.Find, so their names must stay as built.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's scene in code, as Unity's scene file would hold it: managers, the ship and its
/// cannons, the camera, the tracks with their spawners, the flying courses and the UI.
/// </summary>
public static partial class Scene
{
    /// <summary>
    /// These are shared by the build steps of one Game call, and each call overwrites them.
    /// </summary>
    static GameManager gm;
    static CannonControl control;
    static CameraManager camManager;
    static Ship ship;
    static Cannon[] cannons;
    static Transform canvas;

    public static void Game()
    {
        BuildPrefabs();
        GameObject managers = Go("Managers");
        gm = Add<GameManager>(managers);
        GameScripter scripter = Add<GameScripter>(managers);
        scripter.levelProgression = new[] {
            Assign(global::Level.CannonCharge, false), Assign(global::Level.CannonMachine, false), Assign(global::Level.FlyingMode1, false),
            Assign(global::Level.CannonSniper, true), Assign(global::Level.FlyingMode2, false), Assign(global::Level.FlyingMode3, false),
            Assign(global::Level.Neverland, true) };
        scripter.finalLevelLoop = new[] { Assign(global::Level.CannonCharge, true), Assign(global::Level.CannonMachine, false), Assign(global::Level.CannonSniper, false) };
        BuildAudio(Go("Audio"));
        Localisation loc = Add<Localisation>(Go("Localisation"));
        loc.languageFonts = new Font[0];
        LowEndDevice low = Add<LowEndDevice>(Go("LowEndDevice"));
        // Both objects are created here only to be listed for disabling.
        low.objectsToDisable = new[] { Go("HighEndWater"), Go("Birds") };
        low.lowEndDevices = new[] { my_iPhoneGeneration.iPhone4, my_iPhoneGeneration.iPad1Gen };
        low.androidTargetDpi = 256f;

        BuildShip();
        BuildCamera();
        BuildCannons();
        BuildTracks();
        BuildFlying();
        BuildUI();
        BuildWorld();
        // Runs last because it finds MenuCamLocator, ShipOffset, EnemyManager and FlyingModeGame,
        // which the earlier steps create.
        ConfigureGameManager();
    }

    static GameScripter.LevelAssignment Assign(Level level, bool difficultyUp)
    {
        return new GameScripter.LevelAssignment { level = level, difficultyUp = difficultyUp };
    }

    static void BuildAudio(GameObject go)
    {
        AudioController ac = Add<AudioController>(go);
        // Looping and one-shot items are listed as separate entries and merged by name below.
        // Before the merge, index 7 is the one-shot SFX entry.
        ac.AudioCategories = new[] {
            Category("Music", true, "Music_Splash", "Music_Main", "Music_FlyingMode", "Music_Neverland"),
            Category("Music", false, "Music_Sting_Continue", "Music_Sting_Fail", "Music_Sting_Win"),
            Category("Ambience", true, "Ambience", "Crowd_Amb", "FlyingMode"),
            Category("Ambience", false, "AirRaid", "AirRaid_Loud"),
            Category("Can", true, "CannonMove_LR", "CannonMove_UD", "Cannon_MG_Warmup"),
            Category("Can", false, "Cannon_Fire", "Cannon_MG_Fire", "Cannon_MG_Rico", "Sniper_Fire", "DryFire", "FM_Cannon_Fire"),
            Category("SFX", true, "Enemy_Loop", "Reload"),
            Category("SFX", false, "Enemy_Pass", "Enemy_Explo_Near", "Enemy_Explo_Far", "Enemy_Dive_Near", "Enemy_Dive_Far", "Ground_Explo",
                "Blimp_Death", "Reload_Stop", "PowerUp_Pickup", "PowerUp_End", "Start_Proto", "VO_Wahoo", "VO_Pudding", "VO_Sailing"),
            // The shop's sounds play on the upgrade screen, where GameManager turns "SFX" down.
            Category("UI", false, "UI_Purchase", "UI_PurchaseFail") };
        // Coin_Pickup gets four sub clips played in sequence instead of the single clip Item
        // gives.
        AudioItem coin = Item("Coin_Pickup", false);
        coin.SubItemPickMode = AudioPickSubItemMode.Sequence;
        coin.subItems = new[] { Sub("Coin_1"), Sub("Coin_2"), Sub("Coin_3"), Sub("Coin_4") };
        // The coin is appended to entry 7, the one-shot SFX list. This has to happen before the
        // merge, while index 7 still points at that entry.
        List<AudioItem> sfx = new List<AudioItem>(ac.AudioCategories[7].AudioItems) { coin };
        ac.AudioCategories[7].AudioItems = sfx.ToArray();
        // One category a name: looping and one-shot items of a category are kept together.
        List<AudioCategory> merged = new List<AudioCategory>();
        foreach (AudioCategory c in ac.AudioCategories)
        {
            // The first entry of a name is kept, and later entries of that name append their items
            // to it. The two Music entries become one category of seven items, looping ones first.
            AudioCategory same = merged.Find(m => m.Name == c.Name);
            if (same == null) merged.Add(c);
            else { List<AudioItem> items = new List<AudioItem>(same.AudioItems); items.AddRange(c.AudioItems); same.AudioItems = items.ToArray(); }
        }
        // Five categories result: Music, Ambience, Can, SFX and UI.
        ac.AudioCategories = merged.ToArray();
    }

    static AudioCategory Category(string name, bool loop, params string[] items)
    {
        AudioCategory c = new AudioCategory { Name = name, AudioItems = new AudioItem[items.Length] };
        for (int i = 0; i < items.Length; i++) c.AudioItems[i] = Item(items[i], loop);
        return c;
    }

    static AudioItem Item(string name, bool loop)
    {
        // Every item has ClipLength 1 and one sub item whose clip has the item's own name.
        return new AudioItem { Name = name, Loop = loop, ClipLength = 1f, subItems = new[] { Sub(name) } };
    }

    static AudioSubItem Sub(string clip) { return new AudioSubItem { SubItemType = AudioSubItemType.Clip, Clip = clip }; }

    static void BuildShip()
    {
        GameObject go = Go("Ship");
        ship = Add<Ship>(go);
        // The ship's own collider is its flight hull.
        Sphere(go, 3f, true, "FlightModeHull");
        ship.hull = Go("Hull", go.transform).transform;
        // The hull is a separate child with its own 6 by 6 by 12 box trigger tagged ShipHull.
        Box(ship.hull.gameObject, new Vector3(6, 6, 12), true, "ShipHull");
        ship.boatSpeed = 10f;
        ship.boatFlyingModeSpeed = 25f;
        ship.lowHealthPct = 0.25f;
        // Later steps find ShipOffset by name and hang the flight and per-level ship models under
        // it.
        GameObject offset = Go("ShipOffset", go.transform);
        Mesh(Go("ShipModel", offset.transform), new Vector3(6, 8, 20));
    }

    static void BuildCamera()
    {
        GameObject go = Go("MainCamera", null, new Vector3(30, 15, -40));
        go.tag = "MainCamera";
        Camera cam = Add<Camera>(go);
        cam.fieldOfView = 60f;
        // Clip names pair two levels. The clips into and out of NeverlandFlight carry chained On
        // calls, each with a time and a method name.
        Animator camAnim = Anim(go, Clip("Intro", 2f),
            Clip("CannonMachine_NeverlandFlight", 1f).On(0.5f, "SwitchModelsIntoFlyingMode"),
            Clip("CannonSniper_NeverlandFlight", 1f).On(0.5f, "SwitchModelsIntoFlyingMode"),
            Clip("NeverlandFlight_NeverlandFlight", 1f).On(0.2f, "CloudTransition").On(0.5f, "SwitchModelsIntoFlyingMode"),
            Clip("NeverlandFlight_CannonSniper", 1f).On(0.5f, "SwitchModelsOutOfFlyingMode"),
            Clip("NeverlandFlight_CannonCharge", 1f).On(0.5f, "SwitchModelsOutOfFlyingMode"),
            Clip("Cam_Neverland_In", 1f),
            Clip("CannonCharge_CannonMachine", 1f), Clip("CannonMachine_CannonSniper", 1f), Clip("CannonSniper_CannonCharge", 1f));
        camManager = Add<CameraManager>(go);
        camManager.cam = cam;
        camManager.anim = camAnim;
        camManager.lerpTime = 1f;
        camManager.ironSightsTime = 0.5f;
        camManager.ironSightsFov = 30f;
        camManager.buttonTintColor = new Color(1f, 0.8f, 0.2f);
        // The transition point rides with the ship: 10 up and 20 behind, pitched 15 degrees.
        camManager.transitionTransform = Go("CamTransition", ship.transform, new Vector3(0, 10, -20), new Vector3(15, 0, 0)).transform;
        CameraShake shake = Add<CameraShake>(go);
        shake.shakeCurve = Curve(0, 1, 1, 0);
        shake.maxMovementDist = 1f;
        FlightModeModelSwitcher switcher = Add<FlightModeModelSwitcher>(go);
        switcher.transitionObject = Go("CloudTransition", go.transform);
        // The cloud transition and the flying effects both start hidden.
        switcher.transitionObject.SetActive(false);
        switcher.transitionAnim = Anim(switcher.transitionObject, Clip("Transition", 1f));
        switcher.flyingModePfx = Go("FlyingModePfx", ship.transform);
        switcher.flyingModePfx.SetActive(false);
        ship.cam = go.transform;
        ship.healthAnim = Anim(Go("HealthAnim"), Clip("Idle", 1f, true), Clip("Low", 1f, true));
        SimpleVignetteScreenFit vignette = Add<SimpleVignetteScreenFit>(Go("Vignette", go.transform));
        GameObject vignettePrefab = Go("VignetteQuad");
        Mesh(vignettePrefab, Vector3.one);
        // The vignette quad becomes a prefab, which SimpleVignetteScreenFit receives.
        vignette.vignettePrefab = Prefab(vignettePrefab);
        vignette.startIntensity = 0.4f;
    }

    static Transform Part(string name, Transform parent, Vector3 pos) { return Go(name, parent, pos).transform; }

    static T CannonBase<T>(string name, Level type, Direction direction, Vector3 pos, float yaw) where T : Cannon
    {
        GameObject go = Go(name, ship.transform, pos, new Vector3(0, yaw, 0));
        T c = Add<T>(go);
        c.type = type;
        c.direction = direction;
        // The pivot sits at the cannon's origin. The camera position is 2 up and 6 behind in the
        // pivot's space, so it turns with the pivot.
        c.cameraPivot = Part("Pivot", go.transform, Vector3.zero);
        c.cameraPosition = Part("CamPos", c.cameraPivot, new Vector3(0, 2, -6));
        // Planes lag behind the sailing ship, so waves are sent a little ahead of the cannon.
        c.spawnAimer = Go("SpawnAimer", go.transform, Vector3.zero, new Vector3(0, direction == Direction.Right ? -12 : 12, 0)).transform;
        // The platform under the pivot yaws about up, and the barrel under the platform pitches
        // about left, so the barrel's pitch is added to the platform's yaw.
        Transform platform = Part("Platform", c.cameraPivot, Vector3.zero);
        Transform barrel = Part("Barrel", platform, new Vector3(0, 0.5f, 0));
        c.xRotatingParts = new[] { new Cannon.RotatingPart { rotatingTransform = platform, rotationAxis = Vector3.up, rotationMultiplier = 1f } };
        c.yRotatingParts = new[] { new Cannon.RotatingPart { rotatingTransform = barrel, rotationAxis = Vector3.left, rotationMultiplier = 1f } };
        // The muzzle and the fire-effect locator are both 4 forward on the barrel, so they follow
        // both rotating parts.
        c.cannonEnd = Part("CannonEnd", barrel, new Vector3(0, 0, 4));
        c.locatorPFXFire = Part("PFXFire", barrel, new Vector3(0, 0, 4));
        c.anim = Anim(barrel.gameObject, Clip("Fire", 0.5f));
        c.pirateAnim = Anim(Go("Pirate", go.transform), Clip("Idle", 1f, true));
        // These are defaults shared by all cannons. BuildCannons overrides some per cannon, for
        // example rateOfFire.
        c.rateOfFire = 1f;
        c.cannonballSpeed = 300f;
        c.cameraXDamping = 2f;
        c.cameraYDamping = 1000f;
        c.minFireCamShakeDuration = 0.1f;
        c.maxFireCamShakeDuration = 0.4f;
        c.minFireCamShakeMagnitude = 0.1f;
        c.maxFireCamShakeMagnitude = 0.5f;
        return c;
    }

    static void BuildCannons()
    {
        GameObject go = Go("CannonControl");
        control = Add<CannonControl>(go);
        control.fireKey = KeyCode.Space;
        control.ironSightsKey = KeyCode.Z;
        control.reloadKey = KeyCode.R;
        control.zoomInKey = KeyCode.E;
        control.zoomOutKey = KeyCode.Q;
        control.pauseKey = KeyCode.P;
        control.lowEndTouchSmoothingFrames = 3;
        control.touchSmoothingFrames = 5;
        control.touchMinDelta = 0.5f;
        // The mask has only bit 8 set (256), the enemy layer.
        control.enemyLayers = 1 << EnemyLayer;
        control.minRotation = new Vector2(-30, -15);
        control.maxRotation = new Vector2(30, 15);
        control.aimDamping = 0.2f;
        control.aimMaxDelta = 0.1f;
        control.cannonSensitivity = 0.2f;
        control.buttonScreenSectionSize = 0.25f;
        control.touchRecoilMultiplier = 1f;
        control.moonlightAnim = Anim(Go("Moonlight"), Clip("Left", 1f), Clip("Right", 1f));
        Add<EnemyManager>(Go("EnemyManager"));
        // Found again by type, as ConfigureGameManager also does.
        control.enemyManager = Object.FindObjectOfType<EnemyManager>();
        AudioManager am = Add<AudioManager>(Go("AudioManager"));
        am.cannonMaxRotSpeed = 2f;
        am.cannonVolumeRamp = Curve(0, 0, 1, 1);
        am.cannonPitchRamp = Curve(0, 0.8f, 1, 1.2f);

        // The charge and machine cannons face right at yaw 90. The sniper sits on the other side
        // at x -3 with yaw -90.
        CannonRegular charge = CannonBase<CannonRegular>("CannonCharge", global::Level.CannonCharge, Direction.Right, new Vector3(3, 3, 0), 90);
        charge.maxChargeTime = 1f;
        charge.rateOfFire = 1.5f;
        charge.cannonShotPrefabLight = Effect("ShotLight");
        charge.cannonShotPrefabMedium = Effect("ShotMedium");
        charge.cannonShotPrefabHeavy = Effect("ShotHeavy");
        charge.zoomable = true;

        CannonMachine machine = CannonBase<CannonMachine>("CannonMachine", global::Level.CannonMachine, Direction.Right, new Vector3(3, 3, 5), 90);
        // The spinning barrel group is another child of the barrel that cannonEnd hangs on.
        machine.barrelRotationTransform = Part("Barrels", machine.cannonEnd.parent, Vector3.zero);
        machine.rotationAxis = Vector3.forward;
        machine.numBarrels = 6;
        machine.impactForce = 0.3f;
        machine.rateOfFire = 10f;
        machine.cannonballSpeed = 400f;
        machine.spinUpCurve = Curve(0, 0, 0.5f, 1);
        machine.spreadCurve = Curve(0, 0, 2, 1);
        machine.spinDownSpeedMultiplier = 1f;
        machine.cannonShotPrefab = Effect("MGFlash");
        machine.minFiringSpeed = 1f;
        machine.raycastSpreadFactor = 0.05f;
        GameObject trail = Go("MGTrail");
        Sphere(trail, 2f, true, "Cannonball");
        CannonballTrail ct = Add<CannonballTrail>(trail);
        ct.angleLerpAmount = 1f;
        ct.scaleUpTime = 0.05f;
        ct.glow = Go("Glow", trail.transform).transform;
        machine.cannonTrailPrefab = Prefab(trail);

        CannonSniper sniper = CannonBase<CannonSniper>("CannonSniper", global::Level.CannonSniper, Direction.Left, new Vector3(-3, 3, 0), -90);
        sniper.zoomable = true;
        // These point at the platform and barrel that CannonBase made, the same transforms its
        // rotating parts turn.
        sniper.platformT = sniper.xRotatingParts[0].rotatingTransform;
        sniper.barrelT = sniper.yRotatingParts[0].rotatingTransform;
        sniper.barrelIronSightsRotFactor = 1f;
        sniper.platformIronSightsRotFactor = 1f;
        sniper.actualCannonEnd = sniper.cannonEnd;
        sniper.cannonShotPrefab = Effect("SniperFlash");
        GameObject bullet = Go("SniperTrail");
        SniperBulletTrail sbt = Add<SniperBulletTrail>(bullet);
        sbt.line = Add<LineRenderer>(bullet);
        sbt.lifetime = 0.5f;
        sniper.bulletTrail = Prefab(bullet);
        sniper.rateOfFire = 2f;
        sniper.reloadTime = 2f;
        sniper.baseFov = 40f;
        sniper.minZoom = 1.25f;
        sniper.maxZoomMultiplier = 4f;
        sniper.driftWanderFactor = 0.5f;
        sniper.driftRecenterFactor = 1f;
        sniper.driftSpeed = 1f;
        sniper.driftDamping = 0.5f;
        sniper.recoilMultiplier = 0.05f;
        sniper.recoilTime = 0.3f;
        sniper.minVerticalRecoil = 0.5f;
        sniper.maxVerticalRecoil = 1f;
        sniper.recoilCurve = Curve(0, 1, 1, 0);

        CannonFlightMode flight = CannonBase<CannonFlightMode>("CannonFlightMode", global::Level.NeverlandFlight, Direction.Right, new Vector3(0, 3, 0), 0);
        flight.rateOfFire = 3f;
        flight.cannonballSpeed = 200f;
        flight.damage = 15f;
        flight.maxShotInterval = 0.3f;
        // Two effect points on each side, 3 out from the centre and 0 and 3 forward.
        flight.leftCannonPfx = new[] { Add<ParticleSystem>(Go("LeftCannon0", flight.transform, new Vector3(-3, 0, 0))), Add<ParticleSystem>(Go("LeftCannon1", flight.transform, new Vector3(-3, 0, 3))) };
        flight.rightCannonPfx = new[] { Add<ParticleSystem>(Go("RightCannon0", flight.transform, new Vector3(3, 0, 0))), Add<ParticleSystem>(Go("RightCannon1", flight.transform, new Vector3(3, 0, 3))) };

        // Slots follow the Level int values, as BuildFlying's cannons[(int)Level.NeverlandFlight]
        // reads them: 0 is charge, 1 machine, 3 sniper, and every other slot the one flight
        // cannon.
        cannons = new Cannon[] { charge, machine, flight, sniper, flight, flight, flight, flight };
        control.cannons = cannons;
        control.cam = camManager.cam;
        camManager.controls = control;
        flight.mainCam = camManager.cam;
    }

    /// <summary>A closed loop round an island: the cannon side faces out to sea.</summary>
    static Vector3[] Loop(Vector3 o)
    {
        // Nine points from o back to o close the loop. Relative to o it spans x from -160 to 0 and
        // z from -40 to 160.
        return new[] { o, o + new Vector3(0, 0, 120), o + new Vector3(-40, 0, 160), o + new Vector3(-120, 0, 160), o + new Vector3(-160, 0, 120),
            o + new Vector3(-160, 0, 0), o + new Vector3(-120, 0, -40), o + new Vector3(-40, 0, -40), o };
    }

    static void BuildTracks()
    {
        GameObject paths = Go("Paths");
        GameObject tracks = Go("Tracks");
        gm.tracks = tracks;
        Level[] cannonLevels = { global::Level.CannonCharge, global::Level.CannonMachine, global::Level.CannonSniper };
        foreach (Level level in cannonLevels)
        {
            // Each level gets a fresh array, so reversing the sniper's loop leaves the others
            // unchanged.
            Vector3[] loop = Loop(Vector3.zero);
            // The sniper's side is the land side, so its loop runs the other way round.
            if (level == global::Level.CannonSniper) System.Array.Reverse(loop);
            iTweenPath path = Path("Track_" + level, paths.transform, loop);
            // Spawners sit 2%, 12%, 24% and 36% of the way round, and spawner i uses waves[i]. The
            // fourth always sends a blimp formation, the left-side one on the sniper track.
            Vector3[] spots = { iTween.PointOnPath(loop, 0.02f), iTween.PointOnPath(loop, 0.12f), iTween.PointOnPath(loop, 0.24f), iTween.PointOnPath(loop, 0.36f) };
            GameObject[][] waves = { new[] { planeFormation }, new[] { planePairFormation }, new[] { planeFormation, planePairFormation }, new[] { level == global::Level.CannonSniper ? blimpLeftFormation : blimpFormation } };
            for (int i = 0; i < spots.Length; i++)
            {
                GameObject s = Go("Spawner_" + level + "_" + i, tracks.transform, spots[i]);
                Box(s, new Vector3(8, 8, 8));
                EnemySpawner spawner = Add<EnemySpawner>(s);
                spawner.cannonType = level;
                spawner.path = path;
                // The same waves every round that the per-round tables cover (ten, as
                // pointsForPerfectAccuracyPerDifficulty), the final loop's too.
                spawner.formationsPerLap = new EnemySpawner.FormationsPerLap[10];
                for (int round = 0; round < spawner.formationsPerLap.Length; round++)
                    spawner.formationsPerLap[round] = new EnemySpawner.FormationsPerLap { formations = waves[i] };
            }
        }
        // The tracks start hidden, with all their spawners under them.
        tracks.SetActive(false);
        // Found by name in ConfigureGameManager as the menu camera's locator.
        Go("MenuCamLocator", null, new Vector3(40, 12, -30), new Vector3(10, -50, 0));
    }

    static void ConfigureGameManager()
    {
        EnemyManager em = Object.FindObjectOfType<EnemyManager>();
        gm.mainMenuCamLocator = Engine.Find("MenuCamLocator").transform;
        gm.camAnim = camManager.anim;
        gm.shipCam = camManager;
        gm.enemyPointsAssignments = new[] {
            Points(Enemy.EnemyType.Normal, 10), Points(Enemy.EnemyType.Fast, 15), Points(Enemy.EnemyType.Bomber, 20),
            Points(Enemy.EnemyType.Bomb, 5), Points(Enemy.EnemyType.Blimp, 100) };
        gm.pointsForAllEnemiesKilled = 50;
        // Ten entries, one per difficulty, from 50 in steps of 10 up to 140.
        gm.pointsForPerfectAccuracyPerDifficulty = new[] { 50, 60, 70, 80, 90, 100, 110, 120, 130, 140 };
        // The upgrade tables each hold six entries, for levels 0 to 5. These multipliers drop by
        // 0.1 from 1 to 0.5.
        gm.recoilMultiplierPerUpgrade = new[] { 1f, 0.9f, 0.8f, 0.7f, 0.6f, 0.5f };
        gm.spreadMultiplierPerUpgrade = new[] { 1f, 0.9f, 0.8f, 0.7f, 0.6f, 0.5f };
        gm.scopeWanderMultiplierPerUpgrade = new[] { 1f, 0.9f, 0.8f, 0.7f, 0.6f, 0.5f };
        gm.maxHealthPerUpgrade = new[] { 100, 120, 140, 160, 180, 200 };
        gm.chargeCannonMinDamagePerUpgrade = new[] { 20f, 24f, 28f, 32f, 36f, 40f };
        gm.chargeCannonMaxDamagePerUpgrade = new[] { 60f, 70f, 80f, 90f, 100f, 110f };
        gm.machineCannonDamagePerUpgrade = new[] { 5f, 6f, 7f, 8f, 9f, 10f };
        gm.sniperCannonDamagePerUpgrade = new[] { 80f, 90f, 100f, 110f, 120f, 130f };
        gm.costPerUpgradeLevel = new[] { 50, 100, 150, 200, 250, 300 };
        gm.costPerRepairsUsed = new int[30];
        // The cost grows by 20 per repair used: 40, 60, 80 and so on, up to 40 + 20 * 29 = 620 at
        // index 29.
        for (int i = 0; i < gm.costPerRepairsUsed.Length; i++) gm.costPerRepairsUsed[i] = 40 + 20 * i;
        gm.difficdultyHueProgression = new[] { new HueSet { fogColour = new Color(0.7f, 0.8f, 0.9f), ambientLightColour = Color.white, skyBoxTint = Color.white },
            new HueSet { fogColour = new Color(0.9f, 0.6f, 0.5f), ambientLightColour = new Color(1f, 0.8f, 0.7f), skyBoxTint = new Color(1f, 0.7f, 0.6f) } };
        gm.mainShipModel = Engine.Find("ShipModel");
        // One hidden model per Level value 0 to 7, named after that level and placed under
        // ShipOffset.
        gm.shipModels = new GameObject[8];
        for (int i = 0; i < 8; i++)
        {
            gm.shipModels[i] = Go("ShipModel_" + (Level)i, Engine.Find("ShipOffset").transform);
            gm.shipModels[i].SetActive(false);
        }
        gm.deathScene = Go("DeathScene");
        // A three-second death clip with On calls at 1 s and 2.5 s.
        gm.deathAnim = Anim(gm.deathScene, Clip("Death", 3f).On(1f, "FadeToBlack").On(2.5f, "Gameover"));
        Add<DeathSequence>(gm.deathScene);
        gm.deathScene.SetActive(false);
        gm.introAnim = Anim(Go("Crew", ship.transform), Clip("Intro", 2f), Clip("Idle", 1f, true));
        gm.shipDeathLocator = Go("ShipDeathLocator", null, new Vector3(0, 0, -200)).transform;
        gm.minPowerUpInterval = 6f;
        gm.maxPowerUpInterval = 10f;
        gm.powerUpSpawnDistance = 45f;
        gm.powerUpSpawnHeight = 20f;
        gm.powerUpLatestSpawnTime = 90f;
        gm.minPowerUpZ = 20f;
        gm.maxPowerUpZ = 30f;
        gm.healthPowerUpPct = 0.3f;
        gm.damagePowerUpTime = 15f;
        gm.coinPowerUpTime = 15f;
        gm.powerUps = powerUpPrefabs;
        // Flying mode gets only the first two power-up prefabs.
        gm.powerUpsFM = new[] { powerUpPrefabs[0], powerUpPrefabs[1] };
        gm.fpsInterval = 1f;
        gm.trailerUrl = "https://example.com/trailer";
        gm.moreGamesUrl1 = "https://example.com/games/1";
        gm.moreGamesUrl2 = "https://example.com/games/2";
        gm.privacyUrl = "https://example.com/privacy";
        gm.termsUrl = "https://example.com/terms";
        // Found by type, so BuildFlying must already have added it.
        gm.flyingModeGame = Object.FindObjectOfType<FlyingModeGame>();

        em.cam = camManager.cam;
        em.enemyPrefabs = new[] { planePrefab };
        em.formationPrefabs = new[] { planeFormation, planePairFormation, blimpFormation };
        em.explosionPrefabs = new[] { Effect("Explosion1"), Effect("Explosion2") };
        em.mgBulletImpact = Effect("BulletImpact");
        em.groundExplosionPrefab = Effect("GroundExplosion");
        em.enemyHealthBarPrefab = markerPrefab;
        em.flightModeSplineTransform = flightSplinePrefab;
        em.spawnMinProximity = 10f;
        em.spawnDistance = 300f;
        em.spawnDistanceSniperMode = 450f;
        em.spawnFadeInLength = 0.8f;
        em.spawnArea = new Rect(0, 0, 40, 20);
        em.spawnNumEnemies = 3;
        // Health colours run from red at 0 through yellow at 0.5 to green at 1.
        em.healthColours = new Gradient { colorKeys = new[] { new GradientColorKey(Color.red, 0f), new GradientColorKey(Color.yellow, 0.5f), new GradientColorKey(Color.green, 1f) } };
        em.flightModeEnemyDestroyDelay = 2f;
        em.flightModeLockonRange = 120f;
        em.flightModeLockonAngle = 40f;
        em.smallDeviceMaxScreenSize = 4.5f;
        em.smallDeviceScaleUp = 1.5f;
    }

    static GameManager.EnemyPointsAssignment Points(Enemy.EnemyType type, int points)
    {
        return new GameManager.EnemyPointsAssignment { type = type, pointsPerKill = points };
    }
}
