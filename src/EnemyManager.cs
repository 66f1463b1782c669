/*
 * Spawns, updates and removes the enemies for both the cannon game and flying mode. Waves are
 * placed in front of the current cannon's spawn aimer, either at random points in a rectangle or
 * at a formation's locator offsets. Flying-mode formations are parented to a pooled spline locator
 * instead. Every spawned enemy goes into a shared list that Update drives each frame through
 * CalledUpdate. Enemies leave that list through Remove, Reset or RemoveFm. The spawn fields
 * (rotation, centre, offset) are shared scratch state: SpawnEnemies must set the centre and
 * rotation before GetSpawnPos reads them, and SpawnEnemy then reads the offset from the last
 * GetSpawnPos call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EnemyManager : MonoBehaviour
{
    /// <summary>
    /// Signature of the RemoveProjectiles event, which Reset raises before it clears the enemies.
    /// </summary>
    public delegate void RemoveObjects();

    public bool showDebug;
    public bool spawnRandomly;
    public Camera cam;
    public GameObject[] enemyPrefabs;
    public GameObject[] formationPrefabs;
    public GameObject[] explosionPrefabs;
    public GameObject mgBulletImpact;
    public GameObject groundExplosionPrefab;
    public GameObject enemyHealthBarPrefab;
    public GameObject flightModeSplineTransform;
    public Transform healthBarContainer;
    public float spawnMinProximity;
    public float spawnDistance;
    public float spawnDistanceSniperMode;
    public float spawnFadeInLength;
    public Rect spawnArea;
    public float spawnNumEnemies;
    public Gradient healthColours;
    public UIBarFill bossHealthBar;
    public float flightModeEnemyDestroyDelay;
    public float flightModeLockonRange;
    public float flightModeLockonAngle;
    public float smallDeviceMaxScreenSize;
    public float smallDeviceScaleUp;

    /// <summary>
    /// Live enemies that Update drives; in flying mode GetFlightModeTarget casts every entry to
    /// EnemyFlightMode.
    /// </summary>
    List<Enemy> enemies;
    /// <summary>
    /// Flying-mode formation movers, updated after the enemies each frame.
    /// </summary>
    List<EnemyFlightModeFormationTransform> fmEnemies;
    Quaternion camRot;
    /// <summary>
    /// Centre of the current wave, set by SpawnEnemies; the debug rectangle in Update also reads
    /// it.
    /// </summary>
    Vector3 spawnCenterPos;
    /// <summary>
    /// Offset of the last point from GetSpawnPos; the random branch of SpawnEnemies passes it to
    /// SpawnEnemy as the enemy's offset.
    /// </summary>
    Vector3 spawnOffset;
    Vector3 spawnPos;
    Transform enemyT;
    Enemy enemy;
    EnemyFormation formation;
    GameObject specificEnemy;
    RectTransform healthBar;
    EnemyFlightMode efm;
    /// <summary>
    /// Set once in Start from the physical screen size; when true, SpawnEnemy enlarges each enemy.
    /// </summary>
    bool smallScreen;
    Transform splineLocator;

    /// <summary>
    /// Cached instance behind Inst.
    /// </summary>
    static EnemyManager _inst;
    public event Action ClearPowerups;
    public event RemoveObjects RemoveProjectiles;

    /// <summary>
    /// The aimer of whichever cannon is current, so spawns follow a cannon change without any
    /// reassignment.
    /// </summary>
    public Transform SpawnerT { get { return CannonControl.Inst.CurrentCannon.spawnAimer; } }
    public float SpawnDistance
    {
        get
        {
            // The sniper cannon spawns at its own distance; every other cannon uses spawnDistance.
            return CannonControl.Inst.CurrentCannon.type == Level.CannonSniper ? spawnDistanceSniperMode : spawnDistance;
        }
    }
    /// <summary>
    /// True while a blimp is alive; SpawnEnemies does nothing while it is set, and Remove clears it
    /// when the blimp goes.
    /// </summary>
    public bool BlimpActive { get; set; }

    public static EnemyManager Inst
    {
        get
        {
            // Looks the manager up in the scene on first use (or after the cached one is
            // destroyed) and caches it.
            if (!_inst) _inst = FindObjectOfType<EnemyManager>();
            return _inst;
        }
    }

    void Start()
    {
        enemies = new List<Enemy>();
        fmEnemies = new List<EnemyFlightModeFormationTransform>();
        BlimpActive = false;
        // Compared once here, so changing smallDeviceMaxScreenSize later has no effect.
        smallScreen = EdUtils.PhysicalScreenSize <= smallDeviceMaxScreenSize;
    }

    void Update()
    {
        // Draws the spawn rectangle's four corners through GetSpawnPos; this overwrites
        // spawnOffset, which is harmless because SpawnEnemies sets it again before use.
        if (showDebug && enemies.Count > 0)
        {
            Vector3 nw = GetSpawnPos(new Vector3(-1, 1));
            Vector3 ne = GetSpawnPos(new Vector3(1, 1));
            Vector3 se = GetSpawnPos(new Vector3(1, -1));
            Vector3 sw = GetSpawnPos(new Vector3(-1, -1));
            Debug.DrawLine(spawnCenterPos, SpawnerT.position, Color.magenta);
            Debug.DrawLine(nw, ne, Color.magenta);
            Debug.DrawLine(ne, se, Color.magenta);
            Debug.DrawLine(se, sw, Color.magenta);
            Debug.DrawLine(sw, nw, Color.magenta);
        }

        // Walks backwards so that RemoveAt, or an enemy removing itself through Remove inside
        // CalledUpdate, never shifts an entry that has not been visited yet.
        for (int i = enemies.Count - 1; i >= 0; i--)
        {
            // Entries whose object or transform has been destroyed elsewhere are dropped here
            // rather than updated.
            if (!enemies[i] || !enemies[i].t)
                enemies.RemoveAt(i);
            else
                enemies[i].CalledUpdate();
        }

        // Iterated backwards so that an entry can leave fmEnemies during its own update without
        // skipping another.
        for (int i = fmEnemies.Count - 1; i >= 0; i--)
        {
            fmEnemies[i].CalledUpdate();
        }
    }

    public void SpawnEnemies(GameObject specificFormation = null)
    {
        // No waves spawn after death or while a blimp is on screen.
        if (GameManager.State == GameManager.GameState.Dead || BlimpActive)
            return;

        camRot = SpawnerT.rotation;
        // The wave centre is SpawnDistance straight ahead of the aimer; all offsets below are
        // rotated by the aimer's rotation around it.
        spawnCenterPos = SpawnerT.position + SpawnerT.forward * SpawnDistance;

        if (spawnRandomly)
        {
            // spawnNumEnemies is a float, so a value such as 2.5 spawns three enemies (i = 0, 1,
            // 2).
            for (int i = 0; i < spawnNumEnemies; i++)
            {
                // Retries until the random point keeps spawnMinProximity from every live enemy; if
                // the area cannot fit that many enemies, the 50th point tried is used.
                int tries = 0;
                do
                {
                    spawnPos = GetSpawnPos();
                } while (!CheckSpawnPos(spawnPos) && ++tries < 50);
                // A random wave uses a zero rotation and passes the shared spawnOffset as the
                // enemy's offset.
                SpawnEnemy(spawnPos, Vector3.zero, spawnOffset, enemyPrefabs[UnityEngine.Random.Range(0, enemyPrefabs.Length)]);
            }
        }
        else
        {
            // EnemySpawner passes a formation chosen per round; without one, a prefab is picked
            // from formationPrefabs.
            if (specificFormation)
            {
                formation = specificFormation.GetComponent<EnemyFormation>();
            }
            else
            {
                formation = formationPrefabs[UnityEngine.Random.Range(0, formationPrefabs.Length - 1)].GetComponent<EnemyFormation>();
            }

            for (int i = 0; i < formation.enemyLocators.Length; i++)
            {
                // Each locator's local position is rotated into the aimer's frame for placement,
                // and also passed unrotated as the enemy's offset, which EnemyPlane uses to aim
                // its flight path.
                SpawnEnemy(spawnCenterPos + camRot * formation.enemyLocators[i].localPosition, formation.enemyLocators[i].localRotation, formation.enemyLocators[i].localPosition, formation.enemyLocators[i].enemyPrefab);
            }
        }

        // Counts one wave per call that gets past the early return, whichever branch spawned it.
        GameManager.WavesCompleted++;
    }


    /// <summary>
    /// Sets up a pooled locator that carries a whole formation along its flight path, so that the
    /// locator reaches the path point at pathPosPct when the ship is timed to arrive there.
    /// </summary>
    public void SpawnEnemiesFlightMode(GameObject specificFormation, float pathPosPct, float speed, Quaternion rotation)
    {
        splineLocator = Pooling.Instantiate(flightModeSplineTransform);

        formation = specificFormation.GetComponent<EnemyFormation>();

        EnemyFlightModeFormationTransform formationTransform = splineLocator.GetComponent<EnemyFlightModeFormationTransform>();
        formationTransform.Speed = speed;
        // Ship converts the path percentage into the ship's remaining flight time, which becomes
        // the formation's travel time.
        formationTransform.TimeTilDestination = Ship.FlightTimeToPathPosPct(pathPosPct);
        formationTransform.T = formationTransform.transform;
        formationTransform.Init();
        // Registered before any enemy spawns, so Update drives the locator from the next frame on.
        fmEnemies.Add(formationTransform);

        for (int i = 0; i < formation.enemyLocators.Length; i++)
        {
            // Rotation before offset, as SpawnEnemy takes them.
            SpawnEnemy(splineLocator.position + formation.enemyLocators[i].localPosition, formation.enemyLocators[i].localRotation, formation.enemyLocators[i].localPosition, formation.enemyLocators[i].enemyPrefab, splineLocator, formationTransform);
        }

        // Rotation and position are set after the enemies spawn; because they are parented to the
        // locator, they move and turn with it.
        splineLocator.rotation = rotation;
        // Starts the locator TimeTilDestination × speed behind the target point along its forward
        // axis: for example 3 s at speed 20 puts it 60 units back, so it reaches the point as the
        // ship does.
        splineLocator.position = iTween.PointOnPath(iTweenPath.GetPath("Track_" + GameScripter.CurrentLevel.ToString()), pathPosPct) - splineLocator.forward * (formationTransform.TimeTilDestination * speed);
    }

    /// <summary>
    /// Creates one pooled enemy, prepares it for the current game state and counts it.
    /// </summary>
    void SpawnEnemy(Vector3 position, Vector3 rotation, Vector3 offset, GameObject enemyPrefab, Transform splineLocator = null, EnemyFlightModeFormationTransform flightModeFormation = null)
    {
        if (GameManager.State == GameManager.GameState.FlyingMode)
        {
            // In flying mode the enemy is parented to the locator, and its local rotation is
            // composed with the locator's current rotation.
            enemyT = Pooling.Instantiate(enemyPrefab, splineLocator, position, Quaternion.Euler(rotation) * splineLocator.rotation);

            if (flightModeFormation)
            {
                // The EnemyFlightMode component is initialised and registered with its formation,
                // and the Enemy component with this manager.
                flightModeFormation.enemies.Add(enemyT.GetComponentInChildren<EnemyFlightMode>().Init());
                enemies.Add(enemyT.GetComponentInChildren<Enemy>());
            }
        }
        else
        {
            // In the cannon game each enemy starts out facing the aimer.
            enemyT = Pooling.Instantiate(enemyPrefab, position, Quaternion.LookRotation(SpawnerT.position - position));

            AudioController.Play("Enemy_Loop", enemyT.position, enemyT);

            enemy = enemyT.GetComponentInChildren<Enemy>();

            // Only types other than blimps and bombs get a health-bar marker, and those are cast
            // to EnemyPlane.
            if (enemy.enemyType != Enemy.EnemyType.Blimp && enemy.enemyType != Enemy.EnemyType.Bomb)
            {
                healthBar = Pooling.Instantiate(enemyHealthBarPrefab).GetComponent<RectTransform>();
                healthBar.SetParent(healthBarContainer, false);
                // The prefab's scale is copied so that a pooled bar with a changed scale is reset.
                healthBar.localScale = enemyHealthBarPrefab.transform.localScale;

                // The marker starts at the gradient colour for full health (Evaluate(1)).
                enemies.Add(((EnemyPlane)enemy).Init(this, offset, healthBar, healthColours.Evaluate(1)));
            }
            else if (enemy.enemyType != Enemy.EnemyType.Bomb)
            {
                // A blimp blocks further waves until Remove clears the flag.
                BlimpActive = true;
                enemies.Add(((EnemyBlimp)enemy).Init(this));
                AudioController.Play("AirRaid_Loud");
            }
        }

        if (smallScreen)
        {
            // The scale is taken from the prefab and not from the current transform, so a reused
            // pooled enemy is not enlarged twice.
            enemyT.localScale = enemyPrefab.transform.localScale * smallDeviceScaleUp;
        }

        // Both counters grow for every call, including bombs and flying-mode enemies.
        GameManager.EnemiesSpawned++;
        GameManager.TotalEnemiesSpawned++;
    }

    /// <summary>
    /// Returns an enemy's object to the pool and drops it from the live list; removeMarkers also
    /// pools its health bar.
    /// </summary>
    public void Remove(Enemy enemy, bool removeMarkers = false)
    {
        // Removing the blimp hides the boss bar's parent and lets waves spawn again.
        if (enemy.enemyType == Enemy.EnemyType.Blimp)
        {
            bossHealthBar.transform.parent.gameObject.SetActive(false);
            BlimpActive = false;
        }

        if (removeMarkers && enemy.HealthBar)
            Pooling.Destroy(enemy.HealthBar.gameObject);

        Pooling.Destroy(enemy.t.gameObject);
        enemies.Remove(enemy);
    }

    /// <summary>
    /// Removes every enemy of a flying-mode formation, fades out any marker that has not played its
    /// own animation yet, then pools the locator and stops updating it.
    /// </summary>
    public void RemoveFm(EnemyFlightModeFormationTransform enemy, bool removeMarkers = false)
    {
        for (int i = enemy.enemies.Count - 1; i >= 0; i--)
        {
            Remove(enemy.enemies[i]);

            // The formation's own list is not changed by Remove, so the index stays valid for
            // reaching the marker.
            if (!enemy.enemies[i].Marker.Triggered)
            {
                enemy.enemies[i].Marker.framePopupAnim.Play("FadeOut", 0, 0f);
                enemy.enemies[i].Marker.Triggered = true;
            }
        }

        Pooling.Destroy(enemy.gameObject);
        fmEnemies.Remove(enemy);
    }

    /// <summary>
    /// Returns a world point in the spawn rectangle around spawnCenterPos, and also stores its
    /// local offset in spawnOffset.
    /// </summary>
    Vector3 GetSpawnPos(Vector3? debugExtremity = null)
    {
        if (debugExtremity == null)
        {
            // Each axis ranges over the rectangle's x/y ± its full width/height, so the area is
            // twice spawnArea's size, centred on its position.
            spawnOffset = new Vector3(UnityEngine.Random.Range(-spawnArea.width, spawnArea.width) + spawnArea.x, UnityEngine.Random.Range(-spawnArea.height, spawnArea.height) + spawnArea.y);
        }
        else
        {
            Vector3 extremity = (Vector3)debugExtremity;
            // A corner passed in as (±1, ±1) gives the extreme of that range, which is what the
            // debug rectangle draws.
            spawnOffset = new Vector3(extremity.x * spawnArea.width + spawnArea.x, extremity.y * spawnArea.height + spawnArea.y);
        }

        // The offset is rotated by the aimer rotation captured in SpawnEnemies, so the rectangle
        // lies across the cannon's view.
        return spawnCenterPos + camRot * spawnOffset;
    }

    /// <summary>
    /// True only if the point is at least spawnMinProximity from every live enemy; with no enemies
    /// it is always true.
    /// </summary>
    bool CheckSpawnPos(Vector3 pos)
    {
        for (int i = 0; i < enemies.Count; i++)
        {
            if ((pos - enemies[i].t.position).magnitude < spawnMinProximity)
            {
                if (showDebug)
                    Debug.Log("Spawn too close");
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Clears the whole battlefield in order: projectiles, then every enemy together with its
    /// marker, then powerups.
    /// </summary>
    public void Reset()
    {
        if (RemoveProjectiles != null)
            RemoveProjectiles();

        // Walks backwards because Remove deletes each entry from enemies.
        for (int i = enemies.Count - 1; i >= 0; i--)
        {
            Remove(enemies[i], true);
        }

        if (ClearPowerups != null)
            ClearPowerups();
    }

    /// <summary>
    /// Each frame in flying mode, turns on health bars for enemies in view and returns the nearest
    /// enemy the ship can lock on to, or null.
    /// </summary>
    public EnemyFlightMode GetFlightModeTarget()
    {
        EnemyFlightMode target = null;

        if (GameManager.State != GameManager.GameState.FlyingMode)
            return null;

        float minDistance = Mathf.Infinity;

        for (int i = 0; i < enemies.Count; i++)
        {
            // In flying mode every listed enemy is taken to be an EnemyFlightMode.
            efm = (EnemyFlightMode)enemies[i];
            float shipDistance = (Ship.Inst.T.position - efm.t.position).magnitude;

            // An enemy's health bar turns on the first time its angle from the camera's forward is
            // below the camera's fieldOfView.
            if (!efm.HealthBarActive && Vector3.Angle(FlyingModeGame.Inst.camT.forward, efm.t.position - FlyingModeGame.Inst.camT.position) < cam.fieldOfView)
            {
                efm.InitHealthBar();
            }

            // A lock needs a shootable enemy within range and within the lock-on angle of the
            // ship's nose; minDistance keeps the nearest one of those.
            if (efm.shootable &&
                shipDistance < Inst.flightModeLockonRange &&
                shipDistance < minDistance &&
                Vector3.Angle(Ship.Inst.T.forward, efm.t.position - Ship.Inst.T.position) <= flightModeLockonAngle)
            {
                minDistance = shipDistance;
                target = efm;
            }
        }

        return target;
    }
}
