/*
 * Drives an enemy gun that fires volleys of pooled projectiles at a point randomly led ahead of
 * the player's ship, but only while the camera is within a distance band. It waits a random
 * cooldown between volleys. Start caches transforms and runs InitializeWeapon, which creates the
 * muzzle flash and rolls the first volley and cooldown. Update counts down coolTime, then
 * shotTime, and calls Fire for each shot until volleyCount reaches zero; ResetCooldown then rolls
 * the next volley. With DamageDelay projectiles, damage reaches the ship once per volley, after
 * the estimated travel time.
 */
using System;
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;

public class EnemyWeapon : MonoBehaviour
{
    public enum ProjectileType {DamageDelay, Destroyable}
    private float distToCam;
    private Transform cameraTransform;
    private Transform t;
    public float bulletSpeed = 200.0f;
    public GameObject projectilePrefab;
    public GameObject muzzleFlashPrefab;
    public GameObject fireEffectPrefab;
    private ParticleSystem pfxFire;
    private Transform pfxTransform;
    private ParticleSystem pfxBullet;
    private Animator flashAnim;
    private bool volleyActive;
    public int volleyMaxCount;
    private int volleyCount;
    public float shotCooldown;
    private float shotTime;
    public float coolMinTime;
    public float coolMaxTime;
    private float coolTime;
    private float impactCounter;
    public ProjectileType projectileType;
    private float randomAim;
    public float randomForwardAim;

    private Transform projectile;
    private Transform muzzleFlash;
    private Transform newFirePFX;

    public float Damage { get; set; }
    public float EngageDistance { get; set; }

    public float holdfireDistance = 20f;

    private bool initialized;

    private Camera mainCam;

    private void Awake()
    {
        enabled = true;
    }

    private void Start()
    {
        t = transform;
        mainCam = Camera.main;
        cameraTransform = mainCam.transform;

        InitializeWeapon();
    }

	private void Update () 
    {
        distToCam = (cameraTransform.position - t.position).magnitude;
        // Firing and all countdowns pause outside the band; with holdfireDistance 20 and
        // EngageDistance 150, a camera at 10 or 200 units halts the weapon.
        if (distToCam > EngageDistance || distToCam < holdfireDistance) return; //out of range

	    if (coolTime <= 0)
	    {
	        if (shotTime <= 0)
	        {
                Fire();
	        }
            else
            {
                shotTime -= Time.deltaTime;
            }
            // This is checked in the same frame as Fire, so the shot that empties the volley
            // starts the next cooldown at once.
            if (volleyCount == 0)
            {
                ResetCooldown();
                if (projectileType == ProjectileType.DamageDelay)
                {
                    // The delay is the travel time at bulletSpeed: 100 units at 200 units per
                    // second gives 0.5 seconds before Ship.Inst.TakeDamage runs.
                    StartCoroutine(DelayedDamage(distToCam/bulletSpeed));
                }
            }
	    }
        else
        {
            coolTime -= Time.deltaTime;
        }
	}

    private IEnumerator DelayedDamage(float delay)
    {
        yield return new WaitForSeconds(delay);
        Ship.Inst.TakeDamage(Damage, t.position);
    }

    private void OnDrawGizmos()
    {
        if(distToCam<EngageDistance) return;
        Gizmos.color = Color.yellow;
    }

    private void Fire()
    {
        // Leads the aim by a random 0 to randomForwardAim units along the hull's forward axis, and
        // passes the same offset to the projectile.
        randomAim = Random.Range(0, randomForwardAim);
        t.LookAt(Ship.Inst.hull.position + Ship.Inst.hull.rotation*Vector3.forward*randomAim); //aims from t in the direction of targeted position, random position forward of ship
        FireAudio();
        flashAnim.Play("Flash", 0, 0);
        if (pfxFire != null)
        {
            pfxFire.Play(); //updated for new particle system
        }
        projectile = Pooling.Instantiate(projectilePrefab);

        projectile.position = t.position;
        projectile.rotation = t.rotation;
        projectile.GetComponent<WeaponProjectile>().Fire(bulletSpeed, Damage, projectileType, t, randomAim);
        volleyActive = true;
        // Later shots in a volley wait shotCooldown. ResetCooldown leaves shotTime as it is, so
        // the first shot after a cooldown also waits it out.
        shotTime = shotCooldown;
        --volleyCount;
    }

    private void FireAudio() {}

    private void ResetCooldown()
    {
        volleyActive = false;
        // The integer Range excludes its maximum, so volleyMaxCount 4 yields volleys of 1 to 3
        // shots.
        volleyCount = Random.Range(1, volleyMaxCount);
        coolTime = Random.Range(coolMinTime, coolMaxTime);
    }

    private void InitializeWeapon()
    {
        // Later calls only reroll the volley and cooldown, and keep the muzzle flash already
        // parented to the weapon.
        if (initialized)
        {
            ResetCooldown();
            coolTime += Random.Range(0.0f, 1.5f); //adds a random additional cooldown
            return;
        }

        initialized = true;

        //create muzzle flash
        muzzleFlash = Pooling.Instantiate(muzzleFlashPrefab);
        muzzleFlash.parent = t;
        muzzleFlash.position = t.position;
        muzzleFlash.rotation = t.rotation;

        flashAnim = muzzleFlash.GetComponent<Animator>();

        ResetCooldown();
        coolTime += Random.Range(0.0f, 1.5f); //adds a random additional cooldown
    }
}
