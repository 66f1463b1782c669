/*
 * A spinning multi-barrel cannon. Holding fire advances fireCounter along spinUpCurve and
 * spreadCounter along spreadCurve; releasing runs both back down at the spin-down rates. Each
 * frame the barrel turns by the curve value times rotationSpeed. A shot fires each time it
 * completes one barrel's angle, provided it is spinning fast enough. The spread value widens the
 * random offset of each shot's raycast and drives the reticle's Power parameter.
 */
using UnityEngine;

public class CannonMachine : Cannon
{
	public Transform barrelRotationTransform;
	public Vector3 rotationAxis;
	public int numBarrels;
	public float impactForce;

	public AnimationCurve spinUpCurve, spreadCurve;
	public float spinDownSpeedMultiplier;
	public GameObject cannonShotPrefab;
	public GameObject cannonTrailPrefab;
	public float minFiringSpeed;
	public float raycastSpreadFactor;

	public Animator reticleAnim;

	public GameObject helpScreen;

	float nextFireRotation;
	float rotationSpeed;
	float spreadCounter;
	float spinDownSpreadMultiplier;
	float normalisedSpread;

	bool showAllHelp;

	public float Damage { get { return GameManager.Inst.machineCannonDamagePerUpgrade[GameManager.DamageLevel]; } }

	public override void Init()
	{
		fireCounter = 0f;
		spreadCounter = 0f;
		// Degrees per second at full curve value, so one barrel's angle passes per fire interval.
		// With 6 barrels and rateOfFire 10, that is 60 degrees every 0.1 s, or 600 deg/s.
		rotationSpeed = (360f / numBarrels) / (1f / rateOfFire);
		// Scales the spread decay by the ratio of the two curves' EdUtils.Duration values, so both
		// counters wind down in step.
		spinDownSpreadMultiplier = (EdUtils.Duration(spreadCurve) / EdUtils.Duration(spinUpCurve)) * spinDownSpeedMultiplier;

		if (reticleAnim.active)
		{
			reticleAnim.SetFloat("Power", 0f);
		}

		showAllHelp = false;

		GameNotification.Inst.Notify(Localisation.Inst.GetLocalisedString("Hit them with all you've got."), 2f);
	}

	public override void CalledUpdate()
	{
		//Increment fire counter depending on if the player has touched the button
		if (firePressed)
		{
			fireCounter += Time.deltaTime;

			spreadCounter += Time.deltaTime;

			reticleAnim.SetLayerWeight(1, 1f);
		}
		else
		{
			// While released, the counters may go below zero. FireButtonDown clamps them back to
			// zero, so spin-up always restarts from the curve's start.
			fireCounter -= Time.deltaTime * spinDownSpeedMultiplier;

			spreadCounter -= Time.deltaTime * spinDownSpreadMultiplier;

			reticleAnim.SetLayerWeight(1, 0f);
		}

		//Evaluate fire counter on the curve
		float _deltaRot = spinUpCurve.Evaluate(fireCounter) * rotationSpeed * Time.deltaTime;

		//Rotate stuff
		barrelRotationTransform.Rotate(rotationAxis, _deltaRot);

		//Decrement our nextRotation counter
		nextFireRotation -= _deltaRot;

		//Fire if needed
		if (nextFireRotation <= 0f && firePressed && _deltaRot > minFiringSpeed)
		{
			Fire();
		}

		//Update UI accuracy
		normalisedSpread = spreadCurve.Evaluate(spreadCounter);
		// Once spread has fully decayed, Power is pinned at zero.
		if (spreadCounter > 0f)
		{
			reticleAnim.SetFloat("Power", normalisedSpread);
		}
		else
		{
			reticleAnim.SetFloat("Power", 0f);
		}
	}

	public override void FireButtonDown()
	{
		fireCounter = Mathf.Max(0f, fireCounter);
		spreadCounter = Mathf.Max(0f, spreadCounter);

		firePressed = true;

		AudioController.Play("Cannon_MG_Warmup");
	}

	public override void FireButtonUp()
	{
		// Caps the counters at the curve lengths, so spin-down starts from the end of the curve
		// however long fire was held.
		fireCounter = Mathf.Min(EdUtils.Duration(spinUpCurve), fireCounter);
		spreadCounter = Mathf.Min(EdUtils.Duration(spreadCurve), spreadCounter);

		firePressed = false;

		AudioController.Stop("Cannon_MG_Warmup");
	}

	void Fire()
	{
		//Play sounds
		GameManager.ShotsFired++;
		AudioController.Play("Cannon_MG_Fire");
		if (Random.Range(0, 4) == 0)
		{
			AudioController.Play("Cannon_MG_Rico");
		}

		// Resets to a full barrel angle; any overshoot past zero is dropped.
		nextFireRotation = 360f / numBarrels;

		Pooling.Instantiate(cannonShotPrefab, locatorPFXFire, locatorPFXFire.position, locatorPFXFire.rotation);

		//Randomise accuracy based on spread value (0 - 1), apply upgrades
		float _accuracy = normalisedSpread * raycastSpreadFactor * GameManager.Inst.spreadMultiplierPerUpgrade[GameManager.AccuracyLevel];

		//Start lock-on animation
		anim.Play("Fire", 0, 0f);
		anim.SetFloat("Power", _accuracy);

		//...and raycast!
		CannonControl.Inst.ScreenSpaceCheckTarget(new Vector3(Random.Range(-_accuracy, _accuracy), Random.Range(-_accuracy, _accuracy), 0f));

		//Apply miss trail
		Pooling.Instantiate(cannonTrailPrefab, cannonEnd.position, cannonEnd.rotation).GetComponent<CannonballTrail>().InitMiss(CannonControl.Inst.MissPosition, cannonEnd, (CannonControl.Inst.Hit.point - cannonEnd.position).magnitude / cannonballSpeed);

		//Camera shake!!
		CameraShake.Inst.ShakeCam(Mathf.Lerp(minFireCamShakeDuration, maxFireCamShakeDuration, normalisedSpread), Mathf.Lerp(minFireCamShakeMagnitude, maxFireCamShakeMagnitude, normalisedSpread));
	}

	/// <summary>
	/// After the first play, only the voice line plays unless showAll forces the screen. Showing it
	/// pauses time and frees the cursor.
	/// </summary>
	public override void ShowHelpScreen(bool showAll = false)
	{
		if (GameManager.MachineCannonPlayed && !showAll)
		{
			AudioController.Play("VO_Pudding");
			return;
		}

		GameManager.State = GameManager.GameState.Help;
		Screen.lockCursor = false;
		Time.timeScale = 0f;
		GameManager.Inst.helpUi.SetActive(true);
		helpScreen.SetActive(true);
		UIScreenManager.Inst.DisableScreen("HUD");
		UIScreenManager.Inst.DisableScreen("Health");
		UIScreenManager.Inst.DisableScreen("Coin");

		AudioController.Stop("Music_Main");

		showAllHelp = showAll;
	}

	/// <summary>
	/// The non-chained branch undoes every pause step of ShowHelpScreen and marks this cannon as
	/// played.
	/// </summary>
	public void HideHelpScreen()
	{
		helpScreen.SetActive(false);
		if (showAllHelp)
		{
			showAllHelp = false;
			// In show-all mode, the help chain continues with the sniper cannon.
			CannonControl.Inst.cannons[(int)Level.CannonSniper].ShowHelpScreen(true);
		}
		else
		{
			AudioController.Play("Music_Main");
			AudioController.Play("VO_Pudding");

			GameManager.Inst.helpUi.SetActive(false);
			GameManager.MachineCannonPlayed = true;
			Time.timeScale = 1f;
			Screen.lockCursor = true;
			GameManager.State = GameManager.GameState.InGame;
			UIScreenManager.Inst.EnableScreen("HUD");
			UIScreenManager.Inst.EnableScreen("Health");
			UIScreenManager.Inst.EnableScreen("Coin");
		}
	}
}
