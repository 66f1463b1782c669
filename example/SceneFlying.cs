/*
 * Builds the flying-mode part of the scene once the ship, cannons and tracks exist. BuildFlying
 * creates a disabled FlyingModeGame and wires it to the ship, the ShipOffset object, a shared
 * flight spline, a camera rig and a tagged pan, then sets its tuning. It also points the
 * NeverlandFlight cannon's camera at that rig. Next it builds one course per flying level with
 * Course, which lays a bent five-node path under Paths and a hidden round object holding triggers,
 * coins, spawners and an obstacle at fixed fractions of the path. Coin builds each pickup with its
 * collider, mesh and animator.
 */
using UnityEngine;

/// <summary>
/// The flying courses: a path for each flying level, with the round's coins, obstacles, scenery
/// triggers, formation and power-up spawners along it, and the towed pan of the bonus level.
/// </summary>
public static partial class Scene
{
    static void BuildFlying()
    {
        GameObject go = Go("FlyingModeGame");
        FlyingModeGame f = Add<FlyingModeGame>(go);
        f.enabled = false;
        GameObject spline = Go("FlightSpline");
        Add<FlyingModeTransform>(spline);
        // The same spline transform goes to the ship and to FlyingModeGame, so both use one flight
        // position object.
        ship.flyingModeTransform = spline.transform;
        f.splineShipT = spline.transform;
        f.shipT = ship.transform;
        // Found by name, so BuildShip must already have run.
        f.offsetT = Engine.Find("ShipOffset").transform;
        f.camT = Go("FlightCamRig").transform;
        f.splinePanT = Go("PanSpline").transform;
        GameObject pan = Go("Pan", f.splinePanT);
        Sphere(pan, 2f, true, "Peter");
        f.panT = pan.transform;
        f.panAnim = Anim(pan, Clip("Idle", 1f, true));
        f.panArt = Go("PanArt", pan.transform);
        // The pan's art starts hidden.
        f.panArt.SetActive(false);
        f.lights = Go("Lights");
        Add<Light>(f.lights);
        f.ropeLine = Add<LineRenderer>(Go("Rope"));
        f.obstacleExplosionPFX = Effect("ObstacleExplosion");
        f.shipOffset = new Vector3(0, 1, 0);
        f.obstacleShakeMagnitude = 1f;
        f.obstacleShakeDuration = 0.5f;
        f.obstacleDamage = 15f;
        f.obstacleImpactForce = 20f;
        f.camOffset = new Vector3(0, 3, -14);
        f.camOffsetNeverland = new Vector3(0, 6, -22);
        f.flyingModeFogStart = 50f;
        f.flyingModeFogEnd = 400f;
        f.horizontalMovementRange = 8f;
        f.verticalMovementRange = 4f;
        f.touchSensitivity = 0.5f;
        f.flyMaxDelta = 5f;
        f.smoothing = 0.5f;
        f.velocityDamping = 0.1f;
        f.cushioningRange = 2f;
        f.cushioningDampingMultiplier = 3f;
        f.tiltSmoothingFrames = 5;
        f.tiltDistance = 20f;
        f.maxTilDegreesPerFrame = 2f;
        f.camFollowFactor = 0.5f;
        f.neverlandPanFollowTime = 1f;
        f.neverlandFogColour = new Color(0.3f, 0.2f, 0.5f);
        f.neverlandAmbientColour = new Color(0.5f, 0.4f, 0.8f);
        f.ropePosns = new[] { 0.25f, 0.5f, 0.75f };
        f.ropeCurve = Curve(0, 0, 1, 1);
        f.minRopeLength = 5f;
        f.maxRopeLength = 30f;
        f.ropeBendFactor = 2f;
        f.neverlandHorizFollowFactor = 0.1f;
        f.neverlandVertFollowFactor = 0.1f;
        f.panRotation = 0.2f;
        f.neverlandPanSlowFactor = 0.5f;
        // cannons is indexed by the Level's int value, and that slot holds the flight cannon. Its
        // camera position becomes the flight rig, so BuildCannons must run before this.
        cannons[(int)global::Level.NeverlandFlight].cameraPosition = f.camT;

        GameObject env = Go("Environment");
        EnvironmentManager envManager = Add<EnvironmentManager>(env);
        // Indices 0, 1 and 2 are sea, clouds and night, and the course triggers refer to these
        // parts by index.
        envManager.environmentParts = new[] { Go("Env_Sea", env.transform), Go("Env_Clouds", env.transform), Go("Env_Night", env.transform) };
        envManager.environmentParts[2].SetActive(false);

        // Paths is created by BuildTracks, which must run first.
        Transform paths = Engine.Find("Paths").transform;
        // Each track gets a one-round array. The out argument writes that course's power-up
        // spawner list straight into the field.
        f.Track1Rounds = new[] { Course(global::Level.FlyingMode1, new Vector3(600, 30, 0), paths, out f.Track1PowerUps) };
        f.Track2Rounds = new[] { Course(global::Level.FlyingMode2, new Vector3(800, 30, 0), paths, out f.Track2PowerUps) };
        f.Track3Rounds = new[] { Course(global::Level.FlyingMode3, new Vector3(1000, 30, 0), paths, out f.Track3PowerUps) };
        // Course always returns an empty power-up list for Neverland, and it is discarded.
        GameObject[] none;
        f.NeverlandRounds = new[] { Course(global::Level.Neverland, new Vector3(1200, 30, 0), paths, out none) };
    }

    /// <summary>
    /// A flying level's path and its round: along the way an environment trigger, coins, a
    /// formation spawner, a power-up spawner and, near the end, an obstacle on the line.
    /// </summary>
    static GameObject Course(Level level, Vector3 o, Transform paths, out GameObject[] powerUps)
    {
        // Five nodes 120 apart along z, with the middle one 20 to the side and 5 up, so the path
        // bends once. For FlyingMode1 at (600, 30, 0) the middle node is (620, 35, 240).
        Vector3[] nodes = { o, o + new Vector3(0, 0, 120), o + new Vector3(20, 5, 240), o + new Vector3(0, 0, 360), o + new Vector3(0, 0, 480) };
        iTweenPath path = Path("Track_" + level, paths, nodes);
        GameObject round = Go(level + "_Round0");
        // Positions are fractions along the path from 0 at the start to 1 at the end: trigger at
        // 0.1, formation spawner at 0.15, coins at 0.2, 0.23 and 0.26, power-up spawner at 0.3 and
        // obstacle at 0.7.
        GameObject trigger = Go("EnvironmentTrigger", round.transform, iTween.PointOnPath(nodes, 0.1f));
        Box(trigger, new Vector3(40, 40, 4));
        // Triggers environment parts 0 and 2, the sea and night entries of the manager's array.
        Add<EnvironmentTrigger>(trigger).environmentPartsToTrigger = new[] { 0, 2 };
        for (int i = 0; i < 3; i++) Coin(round.transform, iTween.PointOnPath(nodes, 0.2f + 0.03f * i));
        // The empty default means the out parameter is assigned for Neverland, which builds no
        // spawners.
        powerUps = new GameObject[0];
        if (level != global::Level.Neverland)
        {
            GameObject s = Go("FormationSpawner", round.transform, iTween.PointOnPath(nodes, 0.15f));
            Box(s, new Vector3(30, 30, 4));
            EnemySpawnerFlightMode spawner = Add<EnemySpawnerFlightMode>(s);
            spawner.level = level;
            spawner.flightModePath = path;
            spawner.spawnPathPointPct = 0.45f;
            spawner.enemySpeed = 15f;
            spawner.formations = new[] { flightFormation };
            GameObject p = Go("PowerUpSpawner", round.transform, iTween.PointOnPath(nodes, 0.3f));
            Box(p, new Vector3(30, 30, 4));
            PowerUpSpawnerFlightMode ps = Add<PowerUpSpawnerFlightMode>(p);
            ps.level = level;
            ps.flightModePath = path;
            ps.spawnPathPointPct = 0.55f;
            ps.spawnHeight = 3f;
            // Only the power-up spawner is handed back. The formation spawner stays reachable only
            // under the round.
            powerUps = new[] { p };
        }
        GameObject obstacle = Go("Zeppelin", round.transform, iTween.PointOnPath(nodes, 0.7f));
        obstacle.tag = "FlightModeObstacle";
        Box(obstacle, new Vector3(6, 6, 6));
        BlimpObstacle b = Add<BlimpObstacle>(obstacle);
        b.movementStartDistance = 60f;
        b.velocity = new Vector3(0, 0, -2);
        // The round is built inactive and returned for the level's rounds array.
        round.SetActive(false);
        return round;
    }

    static void Coin(Transform parent, Vector3 pos)
    {
        GameObject go = Go("Coin", parent, pos);
        go.tag = "FlightModeObject";
        // The coin's trigger sphere has radius 2, from the helper's defaults.
        Sphere(go, 2f);
        PickupCoin c = Add<PickupCoin>(go);
        c.t = go.transform;
        c.scorePerPickup = 5;
        c.audioResetTime = 1f;
        // Each coin calls Effect, so every coin gets its own sparkle prefab.
        c.pickupPfx = Effect("CoinSparkle");
        c.renderers = new[] { Mesh(go, Vector3.one) };
        // Two clips: a looping one-second idle and a half-second pickup, each with a chained On
        // call giving a time and a method name.
        c.anim = Anim(go, Clip("Coin_Idle", 1f, true).On(0.1f, "SetRenderersEnabled"), Clip("Coin_Pickup", 0.5f).On(0.5f, "Remove"));
    }
}
