/*
 * A flight-mode broadside weapon. CalledUpdate advances the fire timer and places the reticle over
 * whichever target EnemyManager offers. FireButtonDown fires at most once per 1/rateOfFire
 * seconds. Fire picks the ship side facing the target, or a random side with no target. Each
 * cannon on that side shoots through a delayed coroutine.
 */
using UnityEngine;
using System.Collections.Generic;

public class CannonFlightMode : Cannon
{
	public Camera mainCam;
	public GameObject cannonShotPrefab;
	public GameObject cannonTrailPrefab;
	public Animator reticleAnim;

	public float missFireRange;
	public float damage;

	public ParticleSystem[] leftCannonPfx, rightCannonPfx;
	public float maxShotInterval;

	float nextFireRotation;
	float rotationSpeed;

	Quaternion leftCannonRot, rightCannonRot; //Cached

	EnemyFlightMode efmTgt;

	void Awake()
	{
		leftCannonRot = leftCannonPfx[0].transform.localRotation;
		rightCannonRot = rightCannonPfx[0].transform.localRotation;
	}

	public override void Init()
	{
		fireCounter = 0f;
	}

	public override void CalledUpdate()
	{
		fireCounter += Time.deltaTime;

		// The assignment caches the target for Fire and DelayedShot; Unity's bool conversion makes
		// a missing or destroyed target false.
		if (efmTgt = EnemyManager.Inst.GetFlightModeTarget())
		{
			//Position reticle
			mainReticle.Show();
			Vector3 _onScreenPos = mainCam.WorldToViewportPoint(efmTgt.t.position);
			reticleT.anchorMin = _onScreenPos;
			reticleT.anchorMax = _onScreenPos;
		}
		else
		{
			mainReticle.Hide();
		}
	}

	public override void FireButtonDown()
	{
		if (fireCounter > (1f / rateOfFire))
		{
			Fire();
			fireCounter = 0f;
		}
	}

	public override void FireButtonUp()
	{

	}

	public override void ShowHelpScreen(bool showAll = false)
	{
		//NO WE DO NOT WANT!
	}

	void Fire()
	{
		//Initialise pfx/sfx
		if (efmTgt)
		{
			//Work out which side to fire cannonballs from
			bool _left = (Quaternion.Inverse(Ship.Inst.T.rotation) * (efmTgt.t.position - Ship.Inst.T.position)).x <= 0f;
			FireCannons(_left ? leftCannonPfx : rightCannonPfx);
		}
		else
		{
			FireCannons(Random.Range(0, 2) == 0 ? leftCannonPfx : rightCannonPfx);
		}
	}

	void FireCannons(ParticleSystem[] cannonPfx)
	{
		//Fire randomly, but with at least one cannon being on point
		int _hitCannon = Random.Range(0, cannonPfx.Length);
		for (int c = 0; c < cannonPfx.Length; c++)
		{
			// One randomly chosen cannon fires at once; the rest wait up to maxShotInterval for a
			// ragged volley.
			StartCoroutine(DelayedShot(c == _hitCannon ? 0f : Random.Range(0f, maxShotInterval), cannonPfx[c]));
		}
	}

	System.Collections.IEnumerator DelayedShot(float delay, ParticleSystem pfx)
	{
		yield return new WaitForSeconds(delay);

		AudioController.Play("FM_Cannon_Fire");

		pfx.Play();

		if (efmTgt)
		{
			// Damage is delayed by distance over cannonballSpeed. efmTgt is re-read after the
			// wait, so the shot goes to whatever target is current then.
			efmTgt.Damage(((efmTgt.t.position - pfx.transform.position).magnitude / cannonballSpeed), damage, efmTgt.t, 1f);
		}
	}
}
