/*
 * A charge cannon. While fire is held and the cooldown has expired, CalledUpdate fills the
 * reticle's charge bar. Releasing fires: the bar's normalised value sets the damage between
 * MinDamage and MaxDamage, picks a light, medium or heavy shot effect and scales camera shake.
 * Fire then starts a 1/rateOfFire cooldown in fireCounter, which CalledUpdate counts down. The
 * help screens span two pages and can chain into the machine cannon's.
 */
using System;
using UnityEngine;

public class CannonRegular : Cannon
{
	public float maxChargeTime;

	public GameObject cannonShotPrefabLight, cannonShotPrefabMedium, cannonShotPrefabHeavy;

	public GameObject helpScreen1;
	public GameObject helpScreen2;

	float chargeCounter;

	bool showAllHelp;

	GameObject shotPrefab;

	public float MinDamage { get { return GameManager.Inst.chargeCannonMinDamagePerUpgrade[GameManager.DamageLevel]; } }
	public float MaxDamage { get { return GameManager.Inst.chargeCannonMaxDamagePerUpgrade[GameManager.DamageLevel]; } }

	public override void Init()
	{
		mainReticle.chargeBar.SetMaxValue(maxChargeTime, false);
		ironSightsReticle.chargeBar.SetMaxValue(maxChargeTime, false);

		showAllHelp = false;

		GameNotification.Inst.Notify(Localisation.Inst.GetLocalisedString("Prepare to man the cannon!"), 4.5f);
	}

	public override void CalledUpdate()
	{
		//Increment fire counter depending on if the player has touched the button
		if (firePressed && fireCounter == 0f)
		{
			chargeCounter += Time.deltaTime;
			CannonControl.Inst.currentReticle.chargeBar.Add(Time.deltaTime);

			CannonControl.Inst.currentReticle.power = CannonControl.Inst.currentReticle.chargeBar.NormalisedValue;
		}

		// The countdown below can overshoot past zero; the next frame snaps it back to exactly
		// zero, which Fire and the charge check require.
		if (fireCounter < 0f)
		{
			fireCounter = 0f;
		}

		if (fireCounter > 0f)
		{
			fireCounter -= Time.deltaTime;
		}
	}

	public override void FireButtonDown()
	{
		firePressed = true;
	}

	public override void FireButtonUp()
	{
		firePressed = false;
		Fire();
	}

	public void Fire()
	{
		//Locked? Yep, that's right folks, we can't fire :|
		if (fireCounter != 0f)
		{
			return;
		}

		//Fire
		anim.Play("Fire", 0, 0f);
		AudioController.Play("Cannon_Fire");

		//Timers
		fireCounter = (1f / rateOfFire);

		//Damage!
		float _power = CannonControl.Inst.currentReticle.chargeBar.NormalisedValue;

		GameManager.ShotsFired++;

		if (CannonControl.Inst.Target)
		{
			GameManager.ShotsHit++;

			//Deal the damage
			try
			{
				// Damage is interpolated by power; with MinDamage 10, MaxDamage 30 and power 0.5,
				// it is 20. An exception here is logged, and the rest of Fire still runs.
				CannonControl.Inst.Hit.transform.GetComponentInChildren<HitBox>().Hit((CannonControl.Inst.Hit.point - cannonEnd.position).magnitude / cannonballSpeed, Mathf.Lerp(MinDamage, MaxDamage, _power), _power);
			}
			catch (Exception _e)
			{
				Debug.LogException(_e);
			}
		}

		//Empty bar and fire
		CannonControl.Inst.currentReticle.Fire();
		CannonControl.Inst.currentReticle.power = 0f;

		//Fire decal
		if (_power == 1f)
		{
			shotPrefab = cannonShotPrefabHeavy;
		}
		else if (_power > .5f)
		{
			shotPrefab = cannonShotPrefabMedium;
		}
		else
		{
			shotPrefab = cannonShotPrefabLight;
		}

		CameraShake.Inst.ShakeCam(Mathf.Lerp(minFireCamShakeDuration, maxFireCamShakeDuration, _power), Mathf.Lerp(minFireCamShakeMagnitude, maxFireCamShakeMagnitude, _power));

		Pooling.Instantiate(shotPrefab, locatorPFXFire, locatorPFXFire.position, locatorPFXFire.rotation);

		chargeCounter = 0f;

		CannonControl.Inst.currentReticle.chargeBar.EmptyBar();
	}

	/// <summary>
	/// Page one pauses time and hides the HUD, health and coin screens. ShowHelpScreen2 swaps to
	/// page two, and HideHelpScreen closes it.
	/// </summary>
	public override void ShowHelpScreen(bool showAll = false)
	{
		if (GameManager.ChargeCannonPlayed && !showAll)
		{
			AudioController.Play("VO_Wahoo");
			return;
		}

		GameManager.State = GameManager.GameState.Help;
		Screen.lockCursor = false;
		GameManager.Inst.helpUi.SetActive(true);
		helpScreen1.SetActive(true);
		Time.timeScale = 0f;
		UIScreenManager.Inst.DisableScreen("HUD");
		UIScreenManager.Inst.DisableScreen("Health");
		UIScreenManager.Inst.DisableScreen("Coin");

		AudioController.Stop("Music_Main");

		showAllHelp = showAll;
	}

	public void ShowHelpScreen2()
	{
		helpScreen1.SetActive(false);
		helpScreen2.SetActive(true);
	}

	public void HideHelpScreen()
	{
		helpScreen2.SetActive(false);
		if (showAllHelp)
		{
			showAllHelp = false;
			// In show-all mode, the help chain continues with the machine cannon.
			CannonControl.Inst.cannons[(int)Level.CannonMachine].ShowHelpScreen(true);
		}
		else
		{
			GameManager.Inst.helpUi.SetActive(false);
			Time.timeScale = 1f;
			Screen.lockCursor = true;
			GameManager.State = GameManager.GameState.InGame;
			UIScreenManager.Inst.EnableScreen("Health");
			UIScreenManager.Inst.EnableScreen("Coin");

			AudioController.Play("Music_Main");
			AudioController.Play("VO_Wahoo");

			GameManager.ChargeCannonPlayed = true;
		}
	}
}
