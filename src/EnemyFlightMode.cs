/*
 * Runs a flying enemy: Init resets health and flags and starts its pass sound. Each frame it stops
 * the loop sound once the camera comes within audioChangeDistance, and keeps its health-bar marker
 * placed over it on screen with the current score value. Damage lands after a delay. The first
 * lethal hit plays the marker's death popups once, scores the kill and spawns an explosion at the
 * hit point.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyFlightMode : Enemy {
    
    public EnemyWeapon weapon;
    public bool shootable;
    public Vector3 healthBarInitOffset,healthBarFinalOffset;
    public float markerFarDistance, audioChangeDistance;
    public EnemyMarker Marker { get; set; }
    public bool HealthBarActive { get; private set; }
    public bool Dead { get; set; }
    bool passed;

    public EnemyFlightMode Init() {
        Dead = false;
        HealthBarActive = false;
        Health = StartingHealth;
        AudioController.Play("Enemy_Pass", t);
        passed = false;

        return this;
    }

    public override void CalledUpdate() {
        if(!t)
            t = transform;
        // passed makes the loop-sound stop happen only once per Init.
        if (!passed) {
            if ((CameraManager.T.position - t.position).magnitude < audioChangeDistance) {
                AudioController.Stop("Enemy_Loop");
                passed = true;
            }
        }

        if (HealthBar) {
            // Shows the kill value, doubled while DoubleCoins is on, so 50 points display as 100.
            Marker.scoreText.text = (GameManager.enemyPointsTable[enemyType] * (GameManager.DoubleCoins ? 2 : 1)).ToString();
            float dist = (t.position - Ship.Inst.cam.position).magnitude;
            // The marker offset blends from healthBarFinalOffset up close to healthBarInitOffset
            // at markerFarDistance; Lerp clamps, so anything farther keeps the initial offset.
            Vector2 fromPoint = EnemyManager.Inst.cam.WorldToViewportPoint(t.position + Vector3.Lerp(healthBarFinalOffset, healthBarInitOffset, dist / markerFarDistance));
            HealthBar.anchorMin = fromPoint;
            HealthBar.anchorMax = fromPoint;
        }
    }

    /// <summary>
    /// Must run before CalledUpdate and DelayedDamage use Marker, since they read it without a null
    /// check.
    /// </summary>
    public void InitHealthBar() {
        HealthBar = Pooling.Instantiate(EnemyManager.Inst.enemyHealthBarPrefab).GetComponent<RectTransform>();
        HealthBar.SetParent(EnemyManager.Inst.healthBarContainer, false);
        HealthBar.localScale = EnemyManager.Inst.enemyHealthBarPrefab.transform.localScale;
        Marker = HealthBar.GetComponent<EnemyMarker>().Init(enemyType);
        Marker.framePopupAnim.Play("Popup", 0, 0f);
        if (Marker.Icon) {
            Marker.Icon.color = EnemyManager.Inst.healthColours.Evaluate(1f);
        }
        HealthBarActive = true;
    }

    /// <summary>
    /// Unity cannot start a coroutine on an inactive object, so hits on one that is inactive are
    /// dropped.
    /// </summary>
    public override void Damage(float timeTilHit, float damage, Transform hitBox, float damageForce) {
        if (gameObject.activeInHierarchy) {
            StartCoroutine(DelayedDamage(timeTilHit, damage, hitBox));
        }
    }

    IEnumerator DelayedDamage(float delay, float damage, Transform hitbox) {
        yield return new WaitForSeconds(delay);
        if (t) {
            AudioController.Play("Enemy_Explo_Near", t.position, null);
            // Health is reduced before the check, so overkill still counts. Dead and
            // Marker.Triggered each make sure their effects happen only once.
            if ((Health -= damage) <= 0f && !Dead) {
                if (!Marker.Triggered) {
                    Marker.scorePopupAnim.gameObject.SetActive(true);
                    Marker.scorePopupAnim.Play("Popup", 0, 0f);
                    Marker.framePopupAnim.Play("Death", 0, 0f);
                    Marker.Triggered = true;
                }
                GameManager.Inst.ScoreKill(enemyType);
                Pooling.Instantiate(EnemyManager.Inst.explosionPrefabs[Random.Range(0, EnemyManager.Inst.explosionPrefabs.Length)], hitbox.position, Quaternion.identity);
                Dead = true;
            }
        }
    }
}
