using UnityEngine;

public class EnemySpawnerFlightMode : MonoBehaviour
{
    public Level level; // The level this gets activated on
    public iTweenPath flightModePath; // The path along which it travels
    [Range(0, 1)]
    public float spawnPathPointPct; // When to spawn from along that path
    public float enemySpeed; // Speed to travel along it
    public Vector3 formationRotation; // Rotation around Path forward to start with
    public GameObject[] formations; // Formation(s) to spawn
    public bool firstOfLap;
    public bool firstOfRound;

    EnemyFormation ef;

    void OnTriggerEnter(Collider c)
    {
        // Only fires in flying mode on its own level; formation and timing come from these fields.
        if (GameManager.State == GameManager.GameState.FlyingMode && c.tag == "ShipHull" && GameScripter.CurrentLevel == level)
        {
            EnemyManager.Inst.SpawnEnemiesFlightMode(formations[UnityEngine.Random.Range(0, formations.Length)], spawnPathPointPct, enemySpeed, Quaternion.Euler(formationRotation));
        }
    }
}
