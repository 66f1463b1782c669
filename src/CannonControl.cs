/*
 * Turns mouse and touch input into a reticle position on screen and hands the frame update, fire
 * presses and aim to whichever entry of the cannons array is current. Each frame, Update queues
 * raw mouse motion and averages touch motion over recent frames. When control is allowed, it moves
 * the normalised reticle, adds recoil and calls RotateCannon. RotateCannon raycasts from the
 * reticle into the enemy layers, maps the reticle to a rotation inside the min/max range, eases
 * the cannon toward it and feeds audio. SetCannon tears down the outgoing cannon before it
 * repoints curCannon at the new one.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine.UI;
using UnityEngine;

public class CannonControl : MonoBehaviour
{
	public struct CannonBall
	{
		public Transform t, target;
		public Vector3 velocity;

		public CannonBall(Transform t, Transform target, Vector3 velocity)
		{
			this.t = t;
			this.target = target;
			this.velocity = velocity;
		}
	}

	public bool showDebug, debugRemote = false;
	public KeyCode fireKey, ironSightsKey, reloadKey, zoomInKey, zoomOutKey, pauseKey;

	/// <summary>
	/// Count of touch deltas kept for averaging when LowEndDevice.IsLowEnd is set, in place of
	/// touchSmoothingFrames.
	/// </summary>
	public int lowEndTouchSmoothingFrames; //Smoothing is decreased on low-end
	public int mouseSmoothingFrames = 5; //The amount of frames to smooth between for mouse movement
	public float mouseMaxDelta;
	public int touchSmoothingFrames = 10; //The amount of frames to smooth between for touch movement 
	public float touchMinDelta;

	public Cannon[] cannons;
	public int curCannon;
	public GameObject cannonballPrefab;

	public LayerMask enemyLayers;

	public Camera cam;

	public float smoothing = 1f;

	public float reticleRangeX = .5f, reticleRangeY = .5f;

	public EnemyManager enemyManager;

	public Animator pirateAnim;
	public Animator moonlightAnim;

	public UIReticle currentReticle;

	public Vector2 minRotation;
	public Vector2 maxRotation;

	public float aimDamping;
	public float aimMaxDelta;
	public float aimSensitivity;
	public float mouseSensitivity;
	public float cannonSensitivity;

	public float enemyDeathSoundDistance;
	public float buttonScreenSectionSize; //The size of the screen (in spaces, so 0.5 = 1/2 the screen) that the aim should be, to stop the aim ticking over to the button press zone

	public float touchRecoilMultiplier;

	/// <summary>
	/// Screen-space kick added to the reticle every controlled frame, scaled by
	/// touchRecoilMultiplier; Start and SetCannon reset it to zero.
	/// </summary>
	public static Vector3 RecoilVec;

	Vector3 aimTarget;
	Vector2 curAimRot;
	Vector2 aimRotVel;

	RaycastHit hit;
	bool debugFastForward;

	/// <summary>
	/// Reticle position in viewport units, 0..1 on each axis with 0.5,0.5 the screen centre.
	/// </summary>
	Vector3 reticleWorldPos;
	Vector3 reticleScreenPos;

	Ray r;

	Queue<Vector2> mouseInputFrames;
	Queue<Vector2> touchInputFrames;
	/// <summary>
	/// Screen position of the aim touch on the previous frame; null until a touch has been seen, so
	/// the first frame of a touch yields no delta.
	/// </summary>
	Vector2? lastInput;

	bool prevGodMode;

	static CannonControl _inst;

	public bool Target { get; private set; }
	public Vector2 AimRot { get; private set; }
	public RaycastHit Hit { get { return hit; } }
	public Vector3 MissPosition { get; private set; } //The 'position' of a miss, to be used for trails etc.

	public int AimTouchNum { get; private set; } //The number of the touch that should be controlling aim

	public Cannon CurrentCannon
	{
		get { return cannons[curCannon]; }
	}

	public float AimSensitivity
	{
		// Lerps from 20 on small screens to 10 on large ones (Mathf.Lerp clamps t), then divides
		// by the sniper's zoom. For a ScreenSize of 6, t is 0.5 and the result is 15; at a zoom of
		// 2 it becomes 7.5.
		get { return Mathf.Lerp(20f, 10f, (LowEndDevice.ScreenSize - 5f) / (7f - 5f)) / (CurrentCannon.type == Level.CannonSniper ? ((CannonSniper)CurrentCannon).Zoom : 1f); }
	}

	public float MouseSensitivity
	{
		get { return CurrentCannon.type == Level.CannonSniper ? mouseSensitivity / ((CannonSniper)CurrentCannon).Zoom : mouseSensitivity; }
	}

	public static bool ControlEnabled { get; set; }
	public static bool DoubleDamage { get; internal set; }

	public static CannonControl Inst
	{
		get
		{
			// Unity's bool conversion treats a destroyed instance as false, so a stale cached
			// reference triggers a fresh scene search.
			if (_inst)
			{
				return _inst;
			}
			else
			{
				_inst = FindObjectOfType<CannonControl>();
				return _inst;
			}
		}
	}

	public void Start()
	{
		reticleScreenPos = new Vector3(.5f, .5f, 0f);

		//Init frame queues
		mouseInputFrames = new Queue<Vector2>();
		touchInputFrames = new Queue<Vector2>();

		currentReticle = CurrentCannon.mainReticle;

		RecoilVec = Vector3.zero;
		ControlEnabled = false; //Disable control while we intro
	}

	void Update()
	{
		// Mouse samples are queued every frame, even while control is disabled, so the average
		// stays current when control resumes.
		UpdateMouseInput();

		// Eases the rotation velocity toward zero by the aimDamping fraction each frame.
		aimRotVel = Vector2.Lerp(aimRotVel, Vector2.zero, aimDamping);

		if (ControlEnabled && !GameScripter.CurrentFlightMode && !(GameManager.State == GameManager.GameState.Help || GameManager.Paused))
		{
			//Handle touch input
			UpdateTouchInput();

			//Touch
			if (Input.touchCount > 0 && AimTouchNum != -1)
			{
				// The averaged touch delta is scaled by sensitivity and divided by screen dpi to
				// give a viewport offset. Its length is capped at aimMaxDelta, so one frame cannot
				// jump the reticle far.
				reticleScreenPos += Vector3.ClampMagnitude(GetTouchInput() * AimSensitivity / Screen.dpi, aimMaxDelta);
			}

			//Apply recoil if needed
			reticleScreenPos += RecoilVec * touchRecoilMultiplier;

			//Handle pause
			if (Input.GetKeyDown(pauseKey) && GameManager.State != GameManager.GameState.Eor)
			{
				GameManager.Inst.TogglePause();
			}

			RotateCannon();

			cannons[curCannon].CalledUpdate();
		}
		else if (GameScripter.CurrentFlightMode)
		{
			cannons[curCannon].CalledUpdate();
		}
	}

	public void FireButtonDown()
	{
		cannons[curCannon].FireButtonDown();
	}

	public void FireButtonUp()
	{
		cannons[curCannon].FireButtonUp();
	}

	void RotateCannon(bool clamp = true, bool justUpdateRotationValue = false)
	{
		//Update aim rot
		AimRot = new Vector2(Mathf.Clamp(AimRot.x + aimRotVel.x * Time.deltaTime * smoothing, minRotation.x, maxRotation.x), Mathf.Clamp(AimRot.y + aimRotVel.y * Time.deltaTime * smoothing, minRotation.y, maxRotation.y));

		//Clamp reticle screen pos
		reticleScreenPos = new Vector3(Mathf.Clamp(reticleScreenPos.x, 0f, 1f), Mathf.Clamp(reticleScreenPos.y, 0f, 1f), 0f);

		//Raycast to decide where we are aiming at
		//Check the particular reticle raycast functions
		if (CameraManager.IronSights)
		{
			// Adds half the screen size to the iron-sights reticle's position, which treats that
			// position as relative to the screen centre before the ray is cast.
			Target = Physics.Raycast(cam.ScreenPointToRay(cannons[curCannon].ironSightsReticleT.position + new Vector3(Screen.width / 2f, Screen.height / 2f, 0f)), out hit, enemyManager.SpawnDistance, enemyLayers);
		}
		else
		{
			Target = ScreenSpaceCheckTarget(Vector3.zero);
		}

		cannons[curCannon].reticleT.anchorMin = reticleScreenPos;
		cannons[curCannon].reticleT.anchorMax = reticleScreenPos;

		//Tint reticle
		if (Target)
		{
			currentReticle.TintReticle(1);

			if (showDebug)
			{
				Debug.DrawLine(cannons[curCannon].cannonEnd.position, hit.point, Color.red);
			}
		}
		else
		{
			currentReticle.TintReticle(0);

			if (showDebug)
			{
				Debug.DrawRay(cannons[curCannon].cannonEnd.position, cannons[curCannon].cannonEnd.forward * enemyManager.SpawnDistance, Color.gray);
			}
		}

		// Maps the reticle linearly onto the rotation range. With minRotation.x = -30 and
		// maxRotation.x = 30, a reticle x of 0.75 gives 15. This replaces the value computed from
		// aimRotVel above.
		AimRot = new Vector3((maxRotation.x - minRotation.x) * reticleScreenPos.x + minRotation.x, (maxRotation.y - minRotation.y) * reticleScreenPos.y + minRotation.y, 0f);

		//NOTE: Should positional (as apposed to rotational) aiming be used, this vec2's y's applied to cam's popY's

		if (clamp)
		{
			// Moves a cannonSensitivity fraction of the way toward the target rotation each frame.
			// The step taken drives the rotation sound and the pirate's drag animation.
			Vector2 nextAimRot = Vector2.Lerp(curAimRot, AimRot, cannonSensitivity);

			AudioManager.Inst.CannonRotDelta = nextAimRot - curAimRot;
			cannons[curCannon].pirateAnim.SetFloat("DragSpeed", AudioManager.Inst.CannonRotDelta.x);

			curAimRot = nextAimRot;
		}
		else
		{
			curAimRot = AimRot;
		}

		if (!justUpdateRotationValue)
		{
			cannons[curCannon].Rotate(curAimRot);
		}

		//Update noise from cannon aim
		AudioManager.Inst.CannonRot = new Vector2((curAimRot.x - minRotation.x) / (maxRotation.x - minRotation.x), (curAimRot.y - minRotation.y) / (maxRotation.y - minRotation.y));
	}

	/// <summary>
	/// Anything that reads CurrentCannon before curCannon is reassigned acts on the outgoing
	/// cannon, so the teardown steps must stay ahead of the assignment.
	/// </summary>
	public void SetCannon(Level cannon)
	{
		CameraManager.EnableCannonControlOnTransformSwtch = true;
		if (!GameManager.Restarting)
		{
			ControlEnabled = false;
		}

		//If we're exiting the machine cannon, we must call its reload/fire button
		if (CurrentCannon.type == Level.CannonMachine)
		{
			CurrentCannon.FireButtonUp();
		}

		//Reset aim
		reticleScreenPos = new Vector3(.5f, .5f, 0f);

		//Rotate fake cannons
		RotateCannon(clamp: false, justUpdateRotationValue: true);
		for (int i = 0; i < cannons.Length; i++)
		{
			if (cannons[i].type != Level.FlyingMode1 && cannons[i].type != Level.FlyingMode2 && cannons[i].type != Level.FlyingMode3)
			{
				cannons[i].Rotate(curAimRot);
			}
		}

		//Hide old cannon ui
		CurrentCannon.mainReticle.gameObject.SetActive(false);

		if (CurrentCannon.type == Level.CannonSniper)
		{
			CameraManager.Inst.fireButton.color = Color.white;
			((CannonSniper)CurrentCannon).ammoIndicator.SetActive(false);
			((CannonSniper)CurrentCannon).reloadButton.SetActive(false);
		}

		//Setup new cannon
		curCannon = (int)cannon;
		currentReticle = CurrentCannon.mainReticle;
		currentReticle.gameObject.SetActive(true);
		GameManager.Inst.ToggleZoomButton(CurrentCannon.zoomable);

		GameManager.Inst.fireButton.SetActive(GameScripter.CurrentLevel != Level.Neverland);

		CurrentCannon.Init();

		if (CurrentCannon.type == Level.CannonSniper)
		{
			CameraManager.EnableScopeIconBounceOnTransformSwtch = true;
		}

		RecoilVec = Vector3.zero;

		AudioManager.Inst.SetCannonAudio(CurrentCannon.transform);

		moonlightAnim.Play(CurrentCannon.direction.ToString());
	}

	public void UpdateMouseInput()
	{
		//Weapon smoothening
		//Smoothen weapon movement by setting it to an average mouse movement value, to stop inconsistent weapon movement
		mouseInputFrames.Enqueue(new Vector2(Input.GetAxis("Mouse X"), Input.GetAxis("Mouse Y")));
		// A loop rather than a single dequeue, so a lowered mouseSmoothingFrames trims the queue
		// in one call.
		while (mouseInputFrames.Count > mouseSmoothingFrames)
		{
			mouseInputFrames.Dequeue();
		}
	}

	public Vector3 GetMouseInput()
	{
		Vector3 _avgInput = Vector3.zero;

		foreach (Vector2 input in mouseInputFrames)
		{
			_avgInput += (Vector3)input;
		}

		return _avgInput / mouseInputFrames.Count;
	}

	public void UpdateTouchInput()
	{
		//Touch smothening, similar to mouse
		if (!GetAimTouchNum())
		{
			lastInput = null;
			touchInputFrames.Clear();
			return;
		}

		if (lastInput != null)
		{
			Vector2 _deltaInput = (Input.touches[AimTouchNum].position - (Vector2)lastInput);

			// Moves above touchMinDelta are queued, scaled by frame time. Smaller moves drain one
			// old sample instead, so the average winds down to rest while the finger holds still.
			if (_deltaInput.magnitude > touchMinDelta)
			{
				touchInputFrames.Enqueue(_deltaInput * Time.deltaTime);
				while (touchInputFrames.Count > (LowEndDevice.IsLowEnd ? lowEndTouchSmoothingFrames : touchSmoothingFrames))
				{
					touchInputFrames.Dequeue();
				}
			}
			else if (touchInputFrames.Count > 0)
			{
				touchInputFrames.Dequeue();
			}
		}

		lastInput = Input.touches[AimTouchNum].position;
	}

	public Vector3 GetTouchInput()
	{
		Vector3 _avgInput = Vector3.zero;

		foreach (Vector2 input in touchInputFrames)
		{
			_avgInput += (Vector3)input;
		}

		// Divides by at least 1, so an empty queue yields zero rather than NaN.
		return _avgInput / (touchInputFrames.Count > 1 ? touchInputFrames.Count : 1);
	}

	public bool ScreenSpaceCheckTarget(Vector3 offset)
	{
		// The offset is in viewport units; machine-cannon shots pass a random offset here to
		// spread their aim.
		Ray r = cam.ViewportPointToRay(reticleScreenPos + offset);

		if (showDebug)
		{
			Debug.DrawRay(cannons[curCannon].cannonEnd.position, r.direction * enemyManager.SpawnDistance, Color.cyan);
		}

		//Dirty, but works
		MissPosition = r.origin + r.direction * enemyManager.SpawnDistance;

		return Physics.Raycast(r, out hit, enemyManager.SpawnDistance, enemyLayers);
	}

	public bool GetAimTouchNum()
	{
		for (int t = 0; t < Input.touches.Length; t++)
		{
			// Picks the first touch left of the button strip on the right. With
			// buttonScreenSectionSize = 0.25, only touches below 75% of the screen width count.
			if (Input.touches[t].position.x / Screen.width < (1f - buttonScreenSectionSize))
			{
				AimTouchNum = t;
				return true;
			}
		}

		AimTouchNum = -1;
		return false;
	}

	public float GetTouchDt()
	{
		// Ratio of frame time to the touch's own delta time. A zero touch delta produces infinity
		// or NaN, which falls back to 1.
		float _touchDt = Time.deltaTime / Input.touches[AimTouchNum].deltaTime;

		if (float.IsNaN(_touchDt) || float.IsInfinity(_touchDt))
		{
			_touchDt = 1f;
		}

		return _touchDt;
	}

	public void StartDoubleDamage(string endSound)
	{
		// A second damage bonus taken while one runs replaces its timers (the only coroutines here).
		if (DoubleDamage)
			StopAllCoroutines();
		DoubleDamage = true;

		GameManager.Inst.damageAnim.gameObject.SetActive(true);
		GameManager.Inst.damageAnim.Play("In", 0, 0f);

		// Fires the "Low" warning three seconds before the power-up ends.
		StartCoroutine(EdUtils.Delay(GameManager.Inst.damagePowerUpTime - 3f, () =>
		{
			GameManager.Inst.damageAnim.SetTrigger("Low");
		}));

		var coroutine = EdUtils.TimerLoop(GameManager.Inst.damagePowerUpTime, (f) =>
		{
			// f scaled by the power-up time gives whole seconds, shown as minutes and zero-padded
			// seconds; 75 becomes "1:15".
			int _seconds = (int)(f * GameManager.Inst.damagePowerUpTime);
			GameManager.Inst.damageText.text = (_seconds / 60) + ":" + (_seconds % 60).ToString("00");
		}, () =>
		{
			DoubleDamage = false;

			GameManager.Inst.damageAnim.SetTrigger("Out");

			if (endSound != string.Empty)
			{
				AudioController.Play(endSound);
			}
		}, true);

		StartCoroutine(coroutine);
	}
}
