/*
 * Moves a group of flight-mode enemies forward together and ticks each member. Members with no
 * health left are handed to EnemyManager and dropped, walking backwards so that RemoveAt is safe.
 * The group removes itself once it is empty, or after flightModeEnemyDestroyDelay once
 * TimeTilDestination passes zero. Init must run first to create the list.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class EnemyFlightModeFormationTransform : MonoBehaviour {
    public Transform T { get; set; }
    public float Speed { get; set; }
    public float TimeTilDestination { get; set; }
    public List<EnemyFlightMode> enemies { get; set; }

    public void Init() {
        enemies = new List<EnemyFlightMode>();
    }

    public void CalledUpdate() {
        // At Speed 10, half a second moves the group 5 units along T's forward axis.
        T.position += T.forward * Speed * Time.deltaTime;
        TimeTilDestination -= Time.deltaTime;
        if (TimeTilDestination < 0f) {
            StartCoroutine(DelayedDestroy(EnemyManager.Inst.flightModeEnemyDestroyDelay));
        }
        for (int i = enemies.Count - 1; i >= 0; i--) {
            enemies[i].CalledUpdate();
            if (enemies[i].Health <= 0f) {
                EnemyManager.Inst.Remove(enemies[i]);
                enemies.RemoveAt(i);
            }
        }

        if (enemies.Count == 0) {
            EnemyManager.Inst.RemoveFm(this);
        }
    }

    IEnumerator DelayedDestroy(float delay) {
        yield return new WaitForSeconds(delay);
        EnemyManager.Inst.RemoveFm(this);
    }
}
