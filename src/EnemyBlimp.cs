/*
 * Runs a boss blimp, parented to the ship, that flies in from a spawn offset (mirrored on X when
 * spawnLeft is set) to a fight offset along entryCurve. It then drifts around that point while its
 * weapons are active. Each propeller gets an on-screen marker that follows it. Damage lands after
 * a delay. Lethal damage disables the weapons and scores the kill at once. When the health
 * actually reaches zero, the blimp dives, dissolves and is removed below diveRemovalDepth, and a
 * countdown advances the level.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EnemyBlimp : Enemy {
    [SerializeField] public Vector3 spawnLocalOffset;
    [SerializeField] public bool spawnLeft;
    [SerializeField] public Vector3 fightLocalOffset;
    [SerializeField] public float entryTime;
    [SerializeField] public AnimationCurve entryCurve;
    [SerializeField] public float minRocketInterval, maxRocketInterval, driftWanderFactor, driftRecenterFactor, driftSpeed, driftDamping;
    [SerializeField] public GameObject deathEffect;
    [SerializeField] public EnemyWeapon[] weapons;
    [SerializeField] public GameObject[] propellers;
    [SerializeField] public Renderer[] dissolveTargets;
    [SerializeField] public Material dissolveMaterial;
    public float dissolveTime;
    public float deathToEorTime;
    public GameObject engineMarker;
    public Vector3 engineMarkerOffset;
    /// <summary>
    /// Links a screen marker to its propeller and that propeller's HitBox, so DestroyMarker can
    /// find the marker from the HitBox alone.
    /// </summary>
    public struct EngineMarkerAssignment {
        public RectTransform marker;
        public GameObject propeller;
        public HitBox hitbox;

        public EngineMarkerAssignment(RectTransform marker, GameObject propeller, HitBox hitbox) {
            this.marker = marker;
            this.propeller = propeller;
            this.hitbox = hitbox;
        }
    }
    public List<EngineMarkerAssignment> MarkerAssignments { get; private set; }
    /// <summary>
    /// origMat is taken from the first dissolve target on the first Init. On later Init calls of
    /// the same instance, all targets are reset to it, undoing the dissolve swap.
    /// </summary>
    Material origMat, dissolveMat;
    float entryCounter;
    Vector3 driftVelocity, driftPosition;
    public bool Dead { get; private set; }
    Vector3 lastPos;
    float speed;
    bool diving;
    float currentDissolveTime;
    RectTransform marker;
    HitBox hitbox;

    /// <summary>
    /// Resets position, health, drift and dissolve, shows the boss health bar, creates one marker
    /// per propeller, and configures the weapons from the starting stats. It returns itself for
    /// chaining.
    /// </summary>
    public Enemy Init(EnemyManager enemyManager) {
        Dead = false;
        em = enemyManager;
        t.parent = Ship.Inst.transform;
        t.localRotation = Quaternion.identity;
        t.localPosition = spawnLocalOffset;
        if (spawnLeft)
            t.localPosition = t.localPosition.InvertX();
        entryCounter = entryTime;
        driftPosition = Vector3.zero;

        Health = MaxHealth = StartingHealth;
        TimeTilHit = 0f;
        diving = false;

        currentDissolveTime = 0f;
        if (!origMat) {
            origMat = dissolveTargets[0].sharedMaterial;
        } else {
            for (int i = 0; i < dissolveTargets.Length; i++) {
                dissolveTargets[i].sharedMaterial = origMat;
            }
        }

        em.bossHealthBar.transform.parent.gameObject.SetActive(true);
        em.bossHealthBar.SetMaxValue(Health, true);

        MarkerAssignments = new List<EngineMarkerAssignment>();

        for (int i = 0; i < propellers.Length; i++) {
            marker = Pooling.Instantiate(engineMarker).GetComponent<RectTransform>();
            marker.SetParent(EnemyManager.Inst.healthBarContainer, false);
            marker.localScale = engineMarker.transform.localScale;
            propellers[i].GetComponent<HitBox>().Marker = marker;
            hitbox = propellers[i].GetComponent<HitBox>();
            MarkerAssignments.Add(new EngineMarkerAssignment(marker, propellers[i], hitbox));
        }

        for (int i = 0; i < weapons.Length; i++) {
            // Switched on when the entry ends.
            weapons[i].enabled = false;
            weapons[i].coolMinTime = StartingFiringInterval.min;
            weapons[i].coolMaxTime = StartingFiringInterval.max;
            weapons[i].Damage = StartingWeaponDamage;
            // Infinite engage distance means range never stops these weapons; only the enabled
            // flag does.
            weapons[i].EngageDistance = Mathf.Infinity;
        }

        UIScreenManager.Inst.EnableScreen("BossHealth");
        return this;
    }

    /// <summary>
    /// While diving, the blimp moves along DiveVec at the speed captured at death and dissolves.
    /// Otherwise entryCounter counts down from entryTime; the curve input 1 − counter/entryTime
    /// runs from 0 to 1, so with entryTime 4 and counter 1 it reads 0.75.
    /// </summary>
    public override void CalledUpdate() {
        if (diving) {
            t.position += DiveVec.normalized * speed * Time.deltaTime;
            Dissolve();
            if (t.position.y <= diveRemovalDepth) {
                Pooling.Instantiate(em.groundExplosionPrefab, t.position, Quaternion.identity);
                em.Remove(this);
                em.BlimpActive = false;
            }
        } else {
            if (entryCounter > 0f) {
                entryCounter -= Time.deltaTime;
                if (entryCounter <= 0f) {
                    // On the frame the entry ends, the blimp snaps to the fight offset plus drift,
                    // so from then on it follows the same path as the steady-state branch.
                    t.localPosition = fightLocalOffset + GetDriftPos();
                    entryCounter = 0f;
                    for (int i = 0; i < weapons.Length; i++) {
                        weapons[i].enabled = true;
                    }
                } else
                    t.localPosition = Vector3.Lerp(spawnLeft ? spawnLocalOffset.InvertX() : spawnLocalOffset, fightLocalOffset, entryCurve.Evaluate(1f - (entryCounter / entryTime)));
            } else {
                t.localPosition = fightLocalOffset + GetDriftPos();
            }
        }

        // Each marker is anchored at the viewport point of its propeller plus engineMarkerOffset.
        // The offset is turned by the blimp's rotation, so it stays fixed relative to the hull.
        for (int i = 0; i < MarkerAssignments.Count; i++) {
            Vector2 fromPoint = em.cam.WorldToViewportPoint(MarkerAssignments[i].propeller.transform.position + (t.rotation * engineMarkerOffset));
            MarkerAssignments[i].marker.anchorMin = fromPoint;
            MarkerAssignments[i].marker.anchorMax = fromPoint;
        }
        
        // The previous frame's position; the death code uses it to get the velocity the dive
        // starts with.
        lastPos = t.position;
    }

    /// <summary>
    /// A damage of 0 means the full remaining Health. Death is decided here from the pending
    /// damage, and Dead keeps the kill from being scored twice, while Health itself drops only when
    /// DelayedDamage fires.
    /// </summary>
    public override void Damage(float timeTilHit, float damage, Transform hitBox, float damageForce) {
        TimeTilHit = timeTilHit;
        PendingDamage = (damage != 0f) ? damage : Health;
        HitHitBox = hitBox;
        if (Health - PendingDamage <= 0f && !Dead) {
            for (int i = 0; i < weapons.Length; i++) {
                weapons[i].enabled = false;
            }
            GameManager.Inst.ScoreKill(enemyType);
            Dead = true;
        }
        StartCoroutine(DelayedDamage(timeTilHit, PendingDamage, hitBox, damageForce));
    }

    /// <summary>
    /// Removes only the first assignment whose HitBox matches, then stops.
    /// </summary>
    public void DestroyMarker(HitBox hitbox) {
        for (int i = 0; i < MarkerAssignments.Count; i++) {
            if (hitbox == MarkerAssignments[i].hitbox) {
                Pooling.Destroy(MarkerAssignments[i].marker.gameObject);
                MarkerAssignments.RemoveAt(i);
                break;
            }
        }
    }

    /// <summary>
    /// Hits that arrive after the dive starts are ignored. On the hit that brings Health to zero or
    /// below, this sets up the explosion, the death effect and the dissolve. It then detaches the
    /// blimp from the ship and starts the dive.
    /// </summary>
    IEnumerator DelayedDamage(float timeTilHit, float damage, Transform hitBox, float damageForce) {
        yield return new WaitForSeconds(timeTilHit);
        if (!diving) {
            Health -= damage;
            em.bossHealthBar.Subtract(damage);
            if (Health <= 0f) {
                em.bossHealthBar.transform.parent.gameObject.SetActive(false);
                Pooling.Instantiate(em.explosionPrefabs[Random.Range(0, em.explosionPrefabs.Length)], HitHitBox.position, Quaternion.identity);
                GameObject newDeathEffect = (GameObject)Instantiate(deathEffect);
                newDeathEffect.transform.parent = transform;
                newDeathEffect.transform.localPosition = Vector3.zero;
                newDeathEffect.transform.localRotation = Quaternion.identity;
                AudioController.Play("Blimp_Death");
                // The dissolve material is copied once and reused, so setting _Dissolve never
                // changes the dissolveMaterial asset.
                if (!dissolveMat) dissolveMat = (Material)Instantiate(dissolveMaterial);
                for (int i = 0; i < dissolveTargets.Length; i++) dissolveTargets[i].sharedMaterial = dissolveMat;
                RemoveMarkers();
                Vector3 velocity = t.position - lastPos;
                diving = true;
                // The dive direction is 60% straight down and 40% last frame's heading. Speed is
                // last frame's displacement over deltaTime, so moving 0.1 in 0.02 s gives 5
                // units/s.
                DiveVec = Vector3.Lerp(Vector3.down, velocity.normalized, 0.4f) * velocity.magnitude;
                t.parent = null;
                speed = velocity.magnitude / Time.deltaTime;
                StartCoroutine(EorCountdown());
            }
        }
    }

    /// <summary>
    /// Pushes _Dissolve from 0 toward 1 over dissolveTime, then holds it.
    /// </summary>
    void Dissolve() {
        if (currentDissolveTime < dissolveTime) {
            currentDissolveTime += Time.deltaTime;
            dissolveMat.SetFloat("_Dissolve", currentDissolveTime / dissolveTime);
        }
    }

    /// <summary>
    /// Uses the same damped random-walk spring as the sniper cannon's drift, and returns the
    /// updated offset from the fight position.
    /// </summary>
    Vector3 GetDriftPos() {
        driftVelocity += new Vector3(UnityEngine.Random.Range(-driftWanderFactor, driftWanderFactor), UnityEngine.Random.Range(-driftWanderFactor, driftWanderFactor), UnityEngine.Random.Range(-driftWanderFactor, driftWanderFactor)) * Time.deltaTime;
        driftVelocity += -driftPosition * driftRecenterFactor * Time.deltaTime;
        driftVelocity *= 1f - (driftDamping * (driftPosition.magnitude / driftWanderFactor) * Time.deltaTime);
        return driftPosition += driftVelocity * Time.deltaTime * driftSpeed;
    }

    IEnumerator EorCountdown() {
        yield return new WaitForSeconds(deathToEorTime);
        Ship.Inst.NextLevel();
    }

    private void OnDestroy() {
        RemoveMarkers();
    }

    /// <summary>
    /// Walks backwards because RemoveAt shifts later entries. The null check covers OnDestroy on a
    /// blimp whose Init never ran.
    /// </summary>
    void RemoveMarkers() {
        if (MarkerAssignments == null) return;
        for (int i = MarkerAssignments.Count - 1; i >= 0; i--) {
            Pooling.Destroy(MarkerAssignments[i].marker.gameObject);
            MarkerAssignments.RemoveAt(i);
        }
    }
}
