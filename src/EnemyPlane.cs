/*
 * Flies one cannon-game enemy plane toward a point beside the cannon, then banks, passes and is
 * removed. Its per-frame CalledUpdate handles in order: steering, fading, marker placement, sound,
 * diving, and hits that land after a delay. Damage only schedules a hit; the health change, score,
 * explosion and the possible dive happen once TimeTilHit runs out. Speed and engage distance come
 * from per-round tables that grow further in the final loop.
 */
using UnityEngine;

public class EnemyPlane : Enemy
{
    public bool showDebug;
    public Renderer[] renderers;
    public Animator anim;
    public EnemyWeapon weapon;
    public float[] speedPerRound;
    public float speedIncrementFinalLoop;
    public float[] engageDistancePerRound;
    public float engageDistanceFinalLoop;
    public float enemyInitialTargetRange;
    public float enemyBankingTargetRange;
    public float enemyBankRange;
    public float enemyBankingFactor;
    public float enemyDestroyRange;
    public float enemySoundChangeDist;

    public float maxCamShakeDurationOnDeath;
    public float diveChance;
    public float diveCorkscrewChance;
    public float diveCorkscrewTime;
    public float diveAngleDownSpeed;
    public float diveAccelleration;
    public float enemyDiveChangeDist;
    public float enemyExploChangeDist;
    public float enemyFlyByDestructionDelay;
    public float enemyMaxRotationPerFrame;

    public Vector3 healthBarInitOffset;
    public Vector3 healthBarFinalOffset;
    public float initialMarkerScale;
    public float finalMarkerScale;
    public float markerFadeDistance;
    public float markerDisappearDistance;

    public float hitOffCourseForce;
    public float hitOffCourseRotForce;
    public float hitOffCourseTime;

    public string loopSound;
    public string passSound;
    public string explosionNearSound;
    public string explosionFarSound;
    public string diveNearSound;
    public string diveFarSound;

    /// <summary>
    /// The prefab scale of the health bar, which the distance-based marker scale multiplies.
    /// </summary>
    Vector3 markerScale;
    RectTransform healthBar;
    Vector3 targetPos;
    /// <summary>
    /// Distance from the aimer beyond which the plane fades in; set in Init from the manager's
    /// spawn settings.
    /// </summary>
    float spawnFadeInDist;

    public EnemyMarker Marker { get; set; }
    public Vector3 Offset { get; set; } // Offset vector when spawned
    public Vector3 Velocity { get; set; } // Current move vector
    public float FlyByTime { get; set; } // Time before object is destroyed after flying by
    public bool Approaching { get; set; } // Audio has switched to pass by loop
    public bool Corkscrewing { get; set; } // The craft is using the corkscrew loop
    public bool Banking { get; set; } // Whether the enemy is banking in military style half way through the flight
    public float OffCourseCounter { get; set; }
    public Vector3 OffCourseVec { get; set; }
    public Vector3 OffCourseRotVec { get; set; }
    public float DiveTime { get; set; } // Time of dive, for corkscrew

    public float StartingSpeed
    {
        get
        {
            // In the final loop, rounds past the table keep adding the increment: with 3 entries
            // and Difficulty 5, the speed is the last entry plus 3 increments.
            if (GameScripter.FinalLoop)
                return speedPerRound[speedPerRound.Length - 1] + speedIncrementFinalLoop * (GameManager.Difficulty - (speedPerRound.Length - 1));
            else
                return speedPerRound[GameManager.Difficulty];
        }
    }

    /// <summary>
    /// Same scheme as StartingSpeed, applied to the weapon's engage distance.
    /// </summary>
    public float StartingEngageDistance
    {
        get
        {
            if (GameScripter.FinalLoop)
                return engageDistancePerRound[engageDistancePerRound.Length - 1] + engageDistanceFinalLoop * (GameManager.Difficulty - (engageDistancePerRound.Length - 1));
            else
                return engageDistancePerRound[GameManager.Difficulty];
        }
    }

    /// <summary>
    /// Prepares a pooled plane for a new flight: it resets its counters and marker, restores full
    /// health and sets the weapon up for the current round.
    /// </summary>
    public Enemy Init(EnemyManager enemyManager, Vector3 offset, RectTransform healthBar, Color initHealthColour)
    {
        em = enemyManager;

        markerScale = em.enemyHealthBarPrefab.transform.localScale;

        // A zero offset (a formation's centre locator) is replaced with up so that
        // Offset.normalized still gives the plane a target direction.
        Offset = offset == Vector3.zero ? Vector3.up : offset;
        HealthBar = healthBar;

        // The marker comes from the health-bar object; Init selects the type's icon and then the
        // popup animation plays.
        Marker = healthBar.GetComponent<EnemyMarker>().Init(enemyType);
        Marker.framePopupAnim.Play("Popup", 0, 0f);
        if (Marker.Icon)
        {
            Marker.Icon.color = initHealthColour;
        }
        Health = MaxHealth = StartingHealth;

        TimeTilHit = 0;
        DiveTime = 0;
        FlyByTime = 0;
        OffCourseCounter = 0;

        Approaching = false;
        Corkscrewing = false;

        Banking = false;

        // The weapon may have been disabled by banking or a lethal hit on the previous flight.
        weapon.enabled = true;
        weapon.coolMinTime = StartingFiringInterval.min;
        weapon.coolMaxTime = StartingFiringInterval.max;
        weapon.Damage = StartingWeaponDamage;
        weapon.EngageDistance = StartingEngageDistance;

        // For example, SpawnDistance 100 and spawnFadeInLength 0.8 make the plane start fading in
        // from 80 units away.
        spawnFadeInDist = em.SpawnDistance * em.spawnFadeInLength;

        return this;
    }

    /// <summary>
    /// Runs each frame from EnemyManager.Update; the returns after em.Remove skip the rest of the
    /// frame once the plane is gone.
    /// </summary>
    public override void CalledUpdate()
    {
        //Update direction to face based on whether banking (larger turn) or initial target
        targetPos = (em.SpawnerT.position) + (em.SpawnerT.rotation * Offset.normalized * (Banking ? enemyBankingTargetRange : enemyInitialTargetRange));

        // While diving, speed grows each frame and the velocity blends toward DiveVec at
        // diveAngleDownSpeed.
        if (DiveTime > 0)
        {
            float vel = 1f + diveAccelleration * Time.deltaTime;
            Velocity = Vector3.Lerp(Velocity * vel, DiveVec * vel, diveAngleDownSpeed);
        }
        else if (FlyByTime == 0)
        {
            // Before a fly-by starts, velocity points straight at the target at the round's speed;
            // after it starts, the last velocity is kept so the plane flies on past.
            Velocity = (targetPos - t.position).normalized * StartingSpeed;
        }

        if (showDebug)
            Debug.DrawRay(t.position, targetPos - t.position);

        Vector3 forward = t.forward;
        //Move forwards
        t.rotation = Quaternion.RotateTowards(t.rotation, Quaternion.LookRotation(Velocity), enemyMaxRotationPerFrame);
        // Movement follows the facing, which lags the velocity by at most enemyMaxRotationPerFrame
        // degrees per frame, so turns are smooth arcs.
        t.position += t.forward * Velocity.magnitude * Time.deltaTime;

        //Rotate on Z axis when flying turn as a bank
        float turn = Quaternion.FromToRotation(forward, t.forward).eulerAngles.y;

        // Maps the yaw change to ±180, so 350° becomes -10°; the roll below then has the same sign
        // as the turn.
        if (turn > 180) turn -= 360;

        t.Rotate(Vector3.forward, turn * enemyBankingFactor, Space.World);

        //Off course countermeasures (for when projectile hits)
        if (OffCourseCounter > 0)
        {
            OffCourseCounter -= Time.deltaTime;

            if (OffCourseCounter < 0)
            {
                OffCourseCounter = 0;
            }
            else
            {
                // The knock from a hit shrinks linearly as the counter runs down, and is scaled by
                // the force of the hit that caused it.
                t.position += OffCourseVec * hitOffCourseForce * Time.deltaTime * (OffCourseCounter / hitOffCourseTime) * PendingDamageForce;
                // Tilts the plane's up vector toward OffCourseRotVec without changing its heading.
                t.LookAt(t.position + t.forward, Vector3.RotateTowards(t.up, OffCourseRotVec, hitOffCourseRotForce * Time.deltaTime * (OffCourseCounter / hitOffCourseTime) * PendingDamageForce, 0));
            }
        }

        if (!Banking)
        {
            // Inside enemyBankRange of the aimer the plane switches to the wider banking target
            // and stops firing, and its health bar is pooled.
            if ((em.SpawnerT.position - t.position).magnitude < enemyBankRange)
            {
                if (HealthBar)
                {
                    Pooling.Destroy(HealthBar.gameObject);
                    HealthBar = null;
                }
                Banking = true;
                weapon.enabled = false;
            }
        }

        float camDistance = (t.position - em.SpawnerT.position).magnitude;
        // Alpha is 1 within spawnFadeInDist and 0 at SpawnDistance: with 80 and 100, a plane 90
        // away has alpha 0.5.
        float alpha = 1 - Mathf.Clamp((camDistance - spawnFadeInDist) / (em.SpawnDistance - spawnFadeInDist), 0, 1);

        for (int i = 0; i < renderers.Length; i++)
        {
            renderers[i].material.color = EdUtils.SetAlpha(renderers[i].material.color, alpha);
        }

        // Marker updates stop once a dive starts.
        if (HealthBar && DiveTime == 0)
        {
            if (camDistance > markerFadeDistance)
            {
                // Far away, the marker scale runs from initialMarkerScale at SpawnDistance down to
                // finalMarkerScale at markerFadeDistance.
                HealthBar.localScale = markerScale * Mathf.Lerp(finalMarkerScale, initialMarkerScale, (camDistance - markerFadeDistance) / (em.SpawnDistance - markerFadeDistance));
            }
            else if (camDistance < markerDisappearDistance)
            {
                Marker.frame.color = EdUtils.SetAlpha(Marker.frame.color, 0);
            }
            else
            {
                // Between the two distances the frame alpha fades linearly from the captured
                // starting alpha down to zero.
                float framealpha = Marker.InitAlpha * ((camDistance - markerDisappearDistance) / (markerFadeDistance - markerDisappearDistance));
                Marker.frame.color = EdUtils.SetAlpha(Marker.frame.color, framealpha);
            }

            // The marker's offset above the plane blends from the initial offset at SpawnDistance
            // to the final one at enemyBankRange, then is converted to viewport coordinates for
            // the anchors.
            Vector2 screenPoint = em.cam.WorldToViewportPoint(t.position + Vector3.Lerp(healthBarFinalOffset, healthBarInitOffset, (camDistance - enemyBankRange) / (em.SpawnDistance - enemyBankRange)));
            HealthBar.anchorMin = screenPoint;
            HealthBar.anchorMax = screenPoint;
        }

        // Switches from the engine loop to the pass sound once, when the plane comes within
        // enemySoundChangeDist.
        if (!Approaching)
        {
            //Pass by sound
            if ((t.position - em.SpawnerT.position).magnitude < enemySoundChangeDist)
            {
                AudioController.Play(passSound, t.position, t);
                AudioController.Stop(loopSound);
                Approaching = true;
            }
        }

        if (Corkscrewing)
        {
            // The corkscrew animation parameter goes from 0 to 1 over diveCorkscrewTime seconds of
            // the dive.
            anim.SetFloat("Corkscrew", Mathf.Clamp(DiveTime / diveCorkscrewTime, 0, 1));
        }

        if (FlyByTime > 0)
        {
            // The fly-by countdown started at the end of CalledUpdate; once it runs out the plane
            // is removed.
            FlyByTime -= Time.deltaTime;
            if (FlyByTime <= 0)
            {
                em.Remove(this);
                return;
            }
        }

        if (DiveTime > 0)
        {
            // DiveTime counts up from the first non-zero value set when the dive began; it is
            // removed when the plane reaches diveRemovalDepth.
            DiveTime += Time.deltaTime;
            if (t.position.y <= diveRemovalDepth)
            {
                Pooling.Instantiate(em.groundExplosionPrefab, t.position, Quaternion.identity);
                em.Remove(this);
                AudioController.Stop(passSound);
                AudioController.Stop(diveNearSound);
                AudioController.Stop(diveFarSound);
                AudioController.Play("Ground_Explo", t.position);
                return;
            }
        }

        //Deal damage delay from hit
        if (TimeTilHit > 0)
        {
            // A hit from Damage lands only when this delay runs out.
            TimeTilHit -= Time.deltaTime;

            if (TimeTilHit <= 0)
            {
                AudioController.Play(camDistance < enemyExploChangeDist ? explosionNearSound : explosionFarSound, t.position);

                // The knock direction is a random unit vector in the plane's own X/Y plane.
                OffCourseVec = t.rotation * new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f)).normalized;
                // Flipped if needed so that its y is not negative, so the roll tilts the plane's
                // up vector toward the upper half.
                OffCourseRotVec = OffCourseVec.y >= 0 ? OffCourseVec : -OffCourseVec;
                OffCourseCounter = hitOffCourseTime;

                if (CannonControl.Inst.CurrentCannon.type == Level.CannonMachine)
                {
                    Pooling.Instantiate(em.mgBulletImpact, HitHitBox.position, Quaternion.identity);
                }
                else
                {
                    Pooling.Instantiate(em.explosionPrefabs[UnityEngine.Random.Range(0, em.explosionPrefabs.Length)], HitHitBox.position, Quaternion.identity);
                }

                // PendingDamage equals the full health for a lethal-by-design hit (see Damage), so
                // Health ends at 0 or below.
                Health -= PendingDamage;

                if (Marker && Marker.Icon)
                {
                    // The icon colour follows the remaining health fraction along the gradient.
                    Marker.Icon.color = em.healthColours.Evaluate(Health / MaxHealth);
                }

                if (Health <= 0)
                {
                    if (Marker)
                    {
                        // The score popup sits on the side opposite the health bar, using the
                        // negated offsets.
                        Vector2 screenPoint = em.cam.WorldToViewportPoint(t.position + Vector3.Lerp(-healthBarFinalOffset, -healthBarInitOffset, (camDistance - enemyBankRange) / (em.SpawnDistance - enemyBankRange)));
                        Marker.scoreT.anchorMin = screenPoint;
                        Marker.scoreT.anchorMax = screenPoint;
                        // Points come from the per-type table and are doubled while DoubleCoins is
                        // on.
                        Marker.scoreText.text = (GameManager.enemyPointsTable[enemyType] * (GameManager.DoubleCoins ? 2 : 1)).ToString();
                        if (!Marker.Triggered)
                        {
                            Marker.scorePopupAnim.gameObject.SetActive(true);
                            Marker.scorePopupAnim.Play("Popup", 0, 0f);
                            Marker.framePopupAnim.Play("Death", 0, 0f);
                            Marker.Triggered = true;
                        }
                        // The reference is dropped so that later code in this update and on later
                        // frames leaves the marker alone.
                        Marker = null;
                    }

                    if (CannonControl.Inst.CurrentCannon.type == Level.CannonMachine)
                    {
                        Pooling.Instantiate(em.explosionPrefabs[UnityEngine.Random.Range(0, em.explosionPrefabs.Length)], HitHitBox.position, Quaternion.identity);
                    }
                    // A plane that is already diving scores nothing if it is hit again.
                    if (DiveTime == 0)
                        GameManager.Inst.ScoreKill(enemyType);

                    // Closer kills shake harder: a kill at half the spawn distance gives amount
                    // 0.5 and half the maximum duration.
                    float shakeAmount = 1 - (camDistance / em.SpawnDistance);
                    CameraShake.Inst.ShakeCam(shakeAmount * maxCamShakeDurationOnDeath, shakeAmount);

                    // On a dive, the plane stays alive and falls; otherwise it is removed at once.
                    if (UnityEngine.Random.Range(0f, 1f) <= diveChance)
                    {
                        AudioController.Play(camDistance < enemyDiveChangeDist ? diveNearSound : diveFarSound, t.position);
                        AudioController.Stop(loopSound);
                        AudioController.Stop(passSound);

                        // Making DiveTime non-zero turns on the dive branches from the next frame.
                        DiveTime += Time.deltaTime;
                        // The dive heads 40% of the way from straight down toward the current
                        // heading, at the current speed.
                        DiveVec = Vector3.Lerp(Vector3.down, Velocity.normalized, 0.4f) * Velocity.magnitude;

                        if (UnityEngine.Random.Range(0f, 1f) <= diveCorkscrewChance)
                        {
                            Corkscrewing = true;
                            anim.Play("Corkscrew");
                        }
                        return;
                    }
                    else
                    {
                        AudioController.Stop(passSound);
                        AudioController.Stop(diveNearSound);
                        AudioController.Stop(diveFarSound);

                        em.Remove(this);
                        return;
                    }
                }
                else
                {
                    if (CannonControl.Inst.CurrentCannon.type == Level.CannonMachine)
                    {
                        Pooling.Instantiate(em.mgBulletImpact, HitHitBox.position, Quaternion.identity);
                    }
                }
            }
        }

        // Near the target point a fly-by countdown starts once; the plane is then removed after
        // enemyFlyByDestructionDelay.
        if ((t.position - targetPos).magnitude < enemyDestroyRange && FlyByTime == 0)
        {
            FlyByTime = enemyFlyByDestructionDelay;
        }
    }

    /// <summary>
    /// Only schedules a hit; CalledUpdate applies it after timeTilHit seconds.
    /// </summary>
    public override void Damage(float timeTilHit, float damage, Transform hitBox, float damageForce)
    {
        TimeTilHit = timeTilHit;
        // A damage of 0 stands for a kill: the pending damage becomes the plane's whole current
        // health.
        PendingDamage = damage == 0 ? Health : damage;
        PendingDamageForce = damageForce;
        HitHitBox = hitBox;
        // Firing stops early when this hit will kill, before the damage lands.
        if (Health - PendingDamage <= 0)
        {
            weapon.enabled = false;
        }
    }

    System.Collections.IEnumerator DelayedDamage(float delay)
    {
        yield return new WaitForSeconds(delay);
    }
}
