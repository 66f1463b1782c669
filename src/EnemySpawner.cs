/*
 * Starts a cannon-game wave when the ship's hull enters this trigger, if the current cannon
 * matches this spawner's type. The formation is picked at random from the current round's list. If
 * that list cannot be indexed, the wave falls back to the manager's own choice. In the editor, the
 * selected spawner draws its path.
 */
using System;
using UnityEngine;

public class EnemySpawner : MonoBehaviour
{
    [Serializable]
    public class FormationsPerLap
    {
        public GameObject[] formations;
    }

    public Level cannonType;
    public iTweenPath path;
    public FormationsPerLap[] formationsPerLap;
    public bool firstOfLap;
    public bool firstOfRound;

    EnemyManager enemyManager;

    void Awake()
    {
        enemyManager = FindObjectOfType<EnemyManager>();
    }

    void OnTriggerEnter(Collider c)
    {
        if (GameManager.State == GameManager.GameState.InGame && c.tag == "ShipHull" && CannonControl.Inst.CurrentCannon.type == cannonType)
        {
            try
            {
                // Random.Range(0, n) excludes n, so any formation of the round may be picked; a
                // missing round entry or an empty list throws IndexOutOfRangeException.
                enemyManager.SpawnEnemies(formationsPerLap[GameScripter.CurrentRound].formations[UnityEngine.Random.Range(0, formationsPerLap[GameScripter.CurrentRound].formations.Length)]);
            }
            catch (IndexOutOfRangeException)
            {
                // The catch falls back to a wave without a specific formation, so a round with no
                // entries still spawns one.
                enemyManager.SpawnEnemies();
            }
        }
    }

    void OnDrawGizmosSelected()
    {
        iTween.DrawPath(path.nodes.ToArray(), path.pathColor);
    }
}
