/*
 * Builds the enemy, marker, formation and power-up prefabs once, into the static fields below, for
 * the rest of the scene setup to read. BuildPrefabs sets the order: the marker objects come first
 * because Blimp copies engineMarkerPrefab, and each enemy prefab must exist before Formation
 * stores its reference in every locator. Each builder adds a component, fills its tuning fields,
 * adds child hit boxes and returns the object passed through Prefab. Round-based stats are
 * three-entry arrays, each paired with a single final-loop value.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's prefabs, as Unity's assets would hold them, with blank placeholder art.
/// </summary>
public static partial class Scene
{
    /// <summary>
    /// Assigned only in BuildPrefabs and null until it runs, so anything reading these fields must
    /// run after it.
    /// </summary>
    static GameObject planePrefab, blimpPrefab, blimpLeftPrefab, blimpLeftFormation, flightEnemyPrefab, markerPrefab, engineMarkerPrefab;
    static GameObject planeFormation, planePairFormation, blimpFormation, flightFormation, flightSplinePrefab;
    static GameObject[] powerUpPrefabs;

    /// <summary>
    /// engineMarkerPrefab is assigned before Blimp(1f) and Blimp(-1f) copy it into b.engineMarker;
    /// reversing that order would leave both blimps holding null. Each enemy prefab is likewise
    /// built before the Formation calls that reference it.
    /// </summary>
    static void BuildPrefabs()
    {
        markerPrefab = Marker();
        engineMarkerPrefab = Prefab(Ui("EngineMarker", null));
        planePrefab = Plane();
        blimpPrefab = Blimp(1f);
        blimpLeftPrefab = Blimp(-1f);
        flightEnemyPrefab = FlightEnemy();
        // Three planes from one prefab: a leader at the origin and two wingmen 30 units to each
        // side and 15 units up.
        planeFormation = Formation("Formation_Three", planePrefab, new Vector3(0, 0, 0), new Vector3(-30, 15, 0), new Vector3(30, 15, 0));
        planePairFormation = Formation("Formation_Pair", planePrefab, new Vector3(-15, 5, 0), new Vector3(15, 5, 0));
        blimpFormation = Formation("Formation_Blimp", blimpPrefab, Vector3.zero);
        blimpLeftFormation = Formation("Formation_BlimpLeft", blimpLeftPrefab, Vector3.zero);
        flightFormation = Formation("Formation_Flight", flightEnemyPrefab, new Vector3(0, 4, 0), new Vector3(-8, 4, 0));
        // The flight locator carries only an EnemyFlightModeFormationTransform and has no enemy
        // locators.
        flightSplinePrefab = Go("FlightFormationLocator");
        Add<EnemyFlightModeFormationTransform>(flightSplinePrefab);
        Prefab(flightSplinePrefab);
        // Array order is index 0 Health, index 1 Damage, index 2 Coins.
        powerUpPrefabs = new[] { PowerUpPrefab("PowerUp_Health", PowerUpType.Health), PowerUpPrefab("PowerUp_Damage", PowerUpType.Damage), PowerUpPrefab("PowerUp_Coins", PowerUpType.Coins) };
    }

    /// <summary>
    /// Creates one EnemyLocator per position, all sharing the same enemy prefab; with no positions,
    /// the locator array is empty. For example, Formation_Pair gets two locators, at (-15,5,0) and
    /// (15,5,0).
    /// </summary>
    static GameObject Formation(string name, GameObject enemy, params Vector3[] positions)
    {
        GameObject go = Go(name);
        EnemyFormation f = Add<EnemyFormation>(go);
        f.enemyLocators = new EnemyFormation.EnemyLocator[positions.Length];
        for (int i = 0; i < positions.Length; i++)
            f.enemyLocators[i] = new EnemyFormation.EnemyLocator { localPosition = positions[i], enemyPrefab = enemy };
        return Prefab(go);
    }

    static GameObject Marker()
    {
        GameObject go = Ui("EnemyMarker", null);
        EnemyMarker m = Add<EnemyMarker>(go);
        // Entry i is named from (Enemy.EnemyType)i, so icon slots follow the numeric enemy type
        // values 0 to 4.
        m.shipIcons = new Image[5];
        for (int i = 0; i < 5; i++) m.shipIcons[i] = Img("Icon" + (Enemy.EnemyType)i, go.transform);
        m.frame = Img("Frame", go.transform);
        // The frame's animator gets three clips: Popup (0.3 s), Death (0.5 s) and FadeOut (0.5 s).
        m.framePopupAnim = Anim(m.frame.gameObject, Clip("Popup", 0.3f), Clip("Death", 0.5f), Clip("FadeOut", 0.5f));
        GameObject score = Ui("Score", go.transform, false);
        m.scoreT = (RectTransform)score.transform;
        m.scoreText = Label("ScoreText", score.transform);
        // The 1-second Popup clip is tagged with AnimationEnd at its last moment, and ScorePopup
        // on the same object keeps a reference back to this marker.
        m.scorePopupAnim = Anim(score, Clip("Popup", 1f).On(1f, "AnimationEnd"));
        Add<ScorePopup>(score).marker = m;
        return Prefab(go);
    }

    /// <summary>
    /// Every enemy gun starts with the same firing tuning: speed 200, volleys of up to 4, 0.2
    /// between shots, random forward aim of 5 and a hold-fire distance of 20. Callers override
    /// fields afterwards, as Blimp does with bulletSpeed. Each call also builds its own muzzle
    /// flash prefab with a 0.1-second Flash clip.
    /// </summary>
    static EnemyWeapon Weapon(Transform parent, Vector3 pos, EnemyWeapon.ProjectileType type, GameObject projectile)
    {
        EnemyWeapon w = Add<EnemyWeapon>(Go("Gun", parent, pos));
        w.projectileType = type;
        w.projectilePrefab = projectile;
        GameObject flash = Go("MuzzleFlash");
        Anim(flash, Clip("Flash", 0.1f));
        w.muzzleFlashPrefab = Prefab(flash);
        w.bulletSpeed = 200f;
        w.volleyMaxCount = 4;
        w.shotCooldown = 0.2f;
        w.randomForwardAim = 5f;
        w.holdfireDistance = 20f;
        return w;
    }

    /// <summary>
    /// A non-shootable projectile gets only a mesh. A shootable one is also put on the enemy layer
    /// with a radius-2 sphere, a HitBox whose weaponProjectile points back to it, and a
    /// RocketExplosion destroy effect.
    /// </summary>
    static GameObject Projectile(string name, bool shootable)
    {
        GameObject go = Go(name);
        WeaponProjectile p = Add<WeaponProjectile>(go);
        Mesh(go, Vector3.one);
        if (shootable)
        {
            go.layer = EnemyLayer;
            Sphere(go, 2f);
            HitBox h = Add<HitBox>(go);
            h.weaponProjectile = p;
            h.damageMultiplier = 1f;
            p.destroyEffect = Effect("RocketExplosion");
        }
        return Prefab(go);
    }

    /// <summary>
    /// Regular plane. Round arrays hold three entries, such as health 40, 60 and 80 with 20 per
    /// final loop. The final-loop firing interval is (-0.2, -0.2), unlike the positive per-round
    /// intervals.
    /// </summary>
    static GameObject Plane()
    {
        GameObject go = Go("Plane");
        EnemyPlane p = Add<EnemyPlane>(go);
        p.enemyType = Enemy.EnemyType.Normal;
        p.t = go.transform;
        // renderers holds the single 10×2×8 mesh on the root.
        p.renderers = new[] { Mesh(go, new Vector3(10, 2, 8)) };
        p.anim = Anim(go, Clip("Fly", 1f, true), Clip("Corkscrew", 1f));
        p.healthPerRound = new[] { 40f, 60f, 80f };
        p.healthPerFinalLoop = 20f;
        p.weaponDamagePerRound = new[] { 2f, 3f, 4f };
        p.weaponDamagePerFinalLoop = 2f;
        p.firingIntervalPerRound = new[] { new Enemy.FiringInterval(3f, 5f), new Enemy.FiringInterval(2.5f, 4f), new Enemy.FiringInterval(2f, 3.5f) };
        p.firingIntervalPerFinalLoop = new Enemy.FiringInterval(-0.2f, -0.2f);
        p.diveRemovalDepth = -10f;
        p.speedPerRound = new[] { 30f, 35f, 40f };
        p.speedIncrementFinalLoop = 3f;
        p.engageDistancePerRound = new[] { 200f, 220f, 240f };
        p.engageDistanceFinalLoop = 10f;
        p.enemyInitialTargetRange = 8f;
        p.enemyBankingTargetRange = 60f;
        p.enemyBankRange = 40f;
        p.enemyBankingFactor = 0.5f;
        p.enemyDestroyRange = 20f;
        p.enemySoundChangeDist = 80f;
        p.maxCamShakeDurationOnDeath = 0.5f;
        p.diveChance = 0.5f;
        p.diveCorkscrewChance = 0.5f;
        p.diveCorkscrewTime = 1f;
        p.diveAngleDownSpeed = 0.1f;
        p.diveAccelleration = 0.5f;
        p.enemyDiveChangeDist = 100f;
        p.enemyExploChangeDist = 100f;
        p.enemyFlyByDestructionDelay = 2f;
        p.enemyMaxRotationPerFrame = 4f;
        p.healthBarInitOffset = new Vector3(0, 6, 0);
        p.healthBarFinalOffset = new Vector3(0, 3, 0);
        p.initialMarkerScale = 0.5f;
        p.finalMarkerScale = 1f;
        p.markerFadeDistance = 100f;
        p.markerDisappearDistance = 50f;
        p.hitOffCourseForce = 5f;
        p.hitOffCourseRotForce = 1f;
        p.hitOffCourseTime = 0.5f;
        p.loopSound = "Enemy_Loop";
        p.passSound = "Enemy_Pass";
        p.explosionNearSound = "Enemy_Explo_Near";
        p.explosionFarSound = "Enemy_Explo_Far";
        p.diveNearSound = "Enemy_Dive_Near";
        p.diveFarSound = "Enemy_Dive_Far";
        // The radius-9 hit sphere sits on a child on the enemy layer, and its HitBox points to the
        // EnemyPlane at multiplier 1.
        GameObject hit = Go("HitBox", go.transform);
        hit.layer = EnemyLayer;
        Sphere(hit, 9f);
        HitBox h = Add<HitBox>(hit);
        h.enemy = p;
        h.damageMultiplier = 1f;
        // Gun is 5 units forward and fires a non-shootable Bullet with the DamageDelay projectile
        // type.
        p.weapon = Weapon(go.transform, new Vector3(0, 0, 5), EnemyWeapon.ProjectileType.DamageDelay, Projectile("Bullet", false));
        return Prefab(go);
    }

    /// <summary>The boss on the ship's right (side 1) or left (side -1).</summary>
    static GameObject Blimp(float side)
    {
        // Any positive side gives "Blimp"; zero or negative gives "BlimpLeft".
        GameObject go = Go(side > 0 ? "Blimp" : "BlimpLeft");
        EnemyBlimp b = Add<EnemyBlimp>(go);
        b.enemyType = Enemy.EnemyType.Blimp;
        b.t = go.transform;
        b.healthPerRound = new[] { 150f, 160f, 200f };
        b.healthPerFinalLoop = 60f;
        b.weaponDamagePerRound = new[] { 3f, 4f, 5f };
        b.weaponDamagePerFinalLoop = 2f;
        b.firingIntervalPerRound = new[] { new Enemy.FiringInterval(4f, 6f), new Enemy.FiringInterval(3.5f, 5f), new Enemy.FiringInterval(3f, 4.5f) };
        b.firingIntervalPerFinalLoop = new Enemy.FiringInterval(-0.2f, -0.2f);
        b.diveRemovalDepth = -120f;
        // Spawn offset is mirrored by side: 1 gives (160,40,80), -1 gives (-160,40,80). The fight
        // offset is not mirrored: right is (90,25,10), left is (-90,4,0).
        b.spawnLocalOffset = new Vector3(160 * side, 40, 80);
        b.fightLocalOffset = side > 0 ? new Vector3(90, 25, 10) : new Vector3(-90, 4, 0);
        b.entryTime = 4f;
        b.entryCurve = Curve(0, 0, 1, 1);
        b.driftWanderFactor = 2f;
        b.driftRecenterFactor = 0.5f;
        b.driftSpeed = 1f;
        b.driftDamping = 0.5f;
        b.deathEffect = Effect("BlimpFire");
        // The 40×12×12 mesh is the only dissolve target; its shared material is set to BlimpSkin,
        // and Dissolve is kept as a separate material.
        b.dissolveTargets = new[] { Mesh(go, new Vector3(40, 12, 12)) };
        b.dissolveTargets[0].sharedMaterial = new Material("BlimpSkin");
        b.dissolveMaterial = new Material("Dissolve");
        b.dissolveTime = 2f;
        b.deathToEorTime = 3f;
        b.engineMarker = engineMarkerPrefab;
        b.engineMarkerOffset = new Vector3(0, 4, 0);
        // The body box matches the mesh size, is on the enemy layer and takes hits at multiplier
        // 1.
        GameObject body = Go("Body", go.transform);
        body.layer = EnemyLayer;
        Box(body, new Vector3(40, 12, 12));
        HitBox bh = Add<HitBox>(body);
        bh.enemy = b;
        bh.damageMultiplier = 1f;
        b.propellers = new GameObject[2];
        // Two engines at x = -12 and x = 12, 6 below centre. Each has its own HitBox at multiplier
        // 1.5 with its own health of 40, 60 and 80 per round plus 20 per final loop, a Propeller
        // child as the intact object and a Smoke child as the destroyed object.
        for (int i = 0; i < 2; i++)
        {
            GameObject prop = Go("Engine" + i, go.transform, new Vector3(i == 0 ? -12 : 12, -6, 0));
            prop.layer = EnemyLayer;
            Sphere(prop, 3f);
            HitBox ph = Add<HitBox>(prop);
            ph.enemy = b;
            ph.damageMultiplier = 1.5f;
            ph.initHealthPerRound = new[] { 40f, 60f, 80f };
            ph.initHealthPerFinalLoop = 20f;
            ph.intactObjects = new[] { Go("Propeller", prop.transform) };
            ph.destroyedObjects = new[] { Go("Smoke", prop.transform) };
            ph.deathEffect = Effect("EngineExplosion");
            b.propellers[i] = prop;
        }
        // One shootable Rocket prefab is shared by both guns at x = ±8. Their speed is lowered
        // from Weapon's default of 200 to 60 after creation.
        GameObject rocket = Projectile("Rocket", true);
        b.weapons = new[] { Weapon(go.transform, new Vector3(-8, -4, 0), EnemyWeapon.ProjectileType.Destroyable, rocket), Weapon(go.transform, new Vector3(8, -4, 0), EnemyWeapon.ProjectileType.Destroyable, rocket) };
        foreach (EnemyWeapon w in b.weapons) w.bulletSpeed = 60f;
        return Prefab(go);
    }

    /// <summary>
    /// Flight enemy: its weapon damage is zero in every round and no weapon object is built. Its
    /// radius-4 hit sphere is on a child on the enemy layer.
    /// </summary>
    static GameObject FlightEnemy()
    {
        GameObject go = Go("FlightEnemy");
        EnemyFlightMode e = Add<EnemyFlightMode>(go);
        e.enemyType = Enemy.EnemyType.Normal;
        e.t = go.transform;
        e.shootable = true;
        e.healthPerRound = new[] { 20f, 30f, 40f };
        e.healthPerFinalLoop = 10f;
        e.weaponDamagePerRound = new[] { 0f, 0f, 0f };
        e.firingIntervalPerRound = new[] { new Enemy.FiringInterval(5f, 5f) };
        e.healthBarInitOffset = new Vector3(0, 4, 0);
        e.healthBarFinalOffset = new Vector3(0, 2, 0);
        e.markerFarDistance = 100f;
        e.audioChangeDistance = 30f;
        Mesh(go, new Vector3(8, 2, 6));
        GameObject hit = Go("HitBox", go.transform);
        hit.layer = EnemyLayer;
        Sphere(hit, 4f);
        Add<HitBox>(hit).enemy = e;
        return Prefab(go);
    }

    /// <summary>
    /// Power-ups share the enemy layer and get a HitBox pointing at the PowerUp. Their radius-6
    /// sphere is larger than their 3×3×3 mesh.
    /// </summary>
    static GameObject PowerUpPrefab(string name, PowerUpType type)
    {
        GameObject go = Go(name);
        go.layer = EnemyLayer;
        PowerUp p = Add<PowerUp>(go);
        p.type = type;
        p.gravity = 2f;
        p.initSound = "PowerUp_Pickup";
        p.endSound = "PowerUp_End";
        Sphere(go, 6f);
        Mesh(go, new Vector3(3, 3, 3));
        HitBox h = Add<HitBox>(go);
        h.powerUp = p;
        h.damageMultiplier = 1f;
        h.deathEffect = Effect("PowerUpBurst");
        return Prefab(go);
    }
}
