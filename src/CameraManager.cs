/*
 * Moves one camera rig between anchor transforms and switches the iron-sights view on and off.
 * MoveCamera and SnapCamera set a from/to pair of anchors. LateUpdate either blends between them,
 * or holds the rig at the from anchor until the Animator's layer-0 state finishes and then blends
 * over lerpTime. When a blend ends during play, it shows the HUD again and applies the one-shot
 * static flags that other code set beforehand. SetIronSights swaps reticles and buttons at once,
 * but the field of view and sight overlay change on the next LateUpdate.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Manages moving the camera between various position in the game, including swithcing to and from IronSights state
/// </summary>
public class CameraManager : MonoBehaviour
{
	public Camera cam;
	public Animator anim;
	public CannonControl controls;

	public Transform transitionTransform;

	public float lerpTime;
	
	public float ironSightsTime;
	public float ironSightsFov;
	public GameObject sightUI;
	public GameObject sniperSightUI;
	public GameObject thirdPersonReticle;

	public float transferDistance;
	
	public Image fireButton;
	public Animator ironSightsButtonAnim;
	
	public Color buttonTintColor;

	private int curCamera;
	
	private Transform fromTransform;
	private Transform toTransform;
	/// <summary>
	/// Seconds left in the current blend, where 0 means idle. lerpDuration keeps the blend's total
	/// length for computing progress.
	/// </summary>
	private float lerpCounter;
	private float lerpDuration;
	
	private float origFov;
	
	/// <summary>
	/// Set by SetIronSights and used once by the next LateUpdate that isn't skipped.
	/// </summary>
	private bool enableIronSightsNextFrame;
	private bool disableIronSightsNextFrame;

	public static bool IronSights
	{
		get;
		private set;
	}

	public static bool InitIronSights
	{
		private get;
		set;
	}
	
	/// <summary>
	/// When true, the next LateUpdate does nothing at all, not even placing the rig or adding
	/// shake, and then clears the flag.
	/// </summary>
	public static bool SkipFrame
	{
		get;
		set;
	}

	/// <summary>
	/// One-shot flags: each is applied and cleared in LateUpdate only when a blend finishes while
	/// the state is InGame or FlyingMode.
	/// </summary>
	public static bool EnableCannonControlOnTransformSwtch
	{
		get;
		set;
	}
	
	public static bool EnableShipControlOnTransformSwtch
	{
		get;
		set;
	}
	
	public static bool EnableScopeIconBounceOnTransformSwtch
	{
		get;
		set;
	}
	
	public static bool StopIntroAnimOnTransformSwtch
	{
		get;
		set;
	}

	public static Transform T
	{
		get;
		private set;
	}

	private static CameraManager _inst;
	public static CameraManager Inst
	{
		get
		{
			if (_inst)
				return _inst;
						
			_inst = FindObjectOfType<CameraManager> ();
			return _inst;
		}
	}
	
	public void Awake()
	{
		T = transform;
		
		// LateUpdate reads fromTransform every frame, so the rig rests at transitionTransform
		// until a move is requested.
		fromTransform = transitionTransform;
		curCamera = 0;
		
		// The field of view is restored to this value when iron sights are turned off.
		origFov = cam.fieldOfView;
		
		IronSights = false;
		EnableCannonControlOnTransformSwtch = false;
	}

	void LateUpdate()
	{
		if (SkipFrame)
		{
			SkipFrame = false;
			return;
		}
	
		// The overlay shown depends on whether the current cannon is the sniper type.
		if (enableIronSightsNextFrame) {
			thirdPersonReticle.SetActive(false);
			GameObject sightObject = CannonControl.Inst.CurrentCannon.type == Level.CannonSniper ? sniperSightUI : sightUI;
			sightObject.SetActive(true);
			cam.fieldOfView = ironSightsFov;
			enableIronSightsNextFrame = false;
		}
		
		if (disableIronSightsNextFrame) {
			// Leaving iron sights resets the sniper's zoom to 1.
			if (CannonControl.Inst.CurrentCannon.type == Level.CannonSniper) {
				((CannonSniper)CannonControl.Inst.CurrentCannon).Zoom = 1f;
			}

			thirdPersonReticle.SetActive(true);
			sniperSightUI.SetActive(false);
			sightUI.SetActive(false);
			cam.fieldOfView = origFov;
			disableIronSightsNextFrame = false;
		}

		if (lerpCounter > 0f) {
			lerpCounter -= Time.deltaTime;
			// The blend is done, so the target becomes the anchor the rig rests at.
			if (lerpCounter <= 0f) {
				lerpCounter = 0f;
				fromTransform = toTransform;
				toTransform = null;
				
				if (GameManager.State == GameManager.GameState.InGame ||
					GameManager.State == GameManager.GameState.FlyingMode) {
					
					UIScreenManager.Inst.EnableScreen("HUD");
					
					// Sub models come back only if none is active and no flight mode is running.
					if (!GameManager.SubModel && !GameScripter.CurrentFlightMode) {
						GameManager.Inst.SwichSubModels(true);
					}
				
					if (EnableCannonControlOnTransformSwtch) {
						CannonControl.ControlEnabled = true;
						EnableCannonControlOnTransformSwtch = false;
					}
					
					if (EnableShipControlOnTransformSwtch) {
						FlyingModeGame.ControlEnabled = true;
						EnableShipControlOnTransformSwtch = false;
					}
					
					if (EnableScopeIconBounceOnTransformSwtch) {
						fireButton.color = buttonTintColor;
						ironSightsButtonAnim.Play("Bounce", 0, 0f);
						EnableScopeIconBounceOnTransformSwtch = false;
					}
					
					if (StopIntroAnimOnTransformSwtch) {
						GameManager.Inst.introAnim.Play("Idle", 0, 0f);
						StopIntroAnimOnTransformSwtch = false;
					}

					// The charge bar is reset only if the current reticle has one, and the reticle
					// is shown in every state except FlyingMode.
					if (CannonControl.Inst.currentReticle.chargeBar) {
						CannonControl.Inst.currentReticle.chargeBar.SetValue(0f);
					}
					if (GameManager.State != GameManager.GameState.FlyingMode) {
						CannonControl.Inst.currentReticle.Show();
                    }
				}
			}
		}
		
		// While idle, the rig is pinned to fromTransform. A pending toTransform, such as one left
		// by SnapCamera, starts a full lerpTime blend only once the Animator's layer-0 state has
		// played through (normalizedTime of 1 or more).
		if (lerpCounter == 0f) {
			T.position = fromTransform.position;
			T.rotation = fromTransform.rotation;
			
			if (toTransform != null) {
				if (anim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f) {
					lerpCounter = lerpDuration = lerpTime;
				}
			}
		} else {
			// Progress is 1 − counter/duration of this transition. For example, a 2 s transition with
			// 0.5 s left gives 0.75.
			T.position = Vector3.Lerp(fromTransform.position, toTransform.position, 1f-(lerpCounter/lerpDuration));
			T.rotation = Quaternion.Lerp(fromTransform.rotation, toTransform.rotation, 1f-(lerpCounter/lerpDuration));
		}
		
		// The shake offset is added after placement. Both branches above set the position fresh
		// each frame, so the offsets never build up.
		T.position += CameraShake.Inst.ShakePos;
	}

	/// <summary>
	/// A transitionTime of -1 means the default lerpTime, so MoveCamera(a, b) blends over lerpTime
	/// and MoveCamera(a, b, 0.3f) over 0.3 s. A time of 0 leaves the counter idle with the target
	/// pending, so the blend then waits for the Animator.
	/// </summary>
	public void MoveCamera(Transform from, Transform to, float transitionTime = -1f, bool disableHUD = true)
	{
		if (disableHUD) {
			UIScreenManager.Inst.DisableScreen("HUD");
		}

		fromTransform = from;
		toTransform = to;
		lerpCounter = lerpDuration = (transitionTime == -1f) ? lerpTime : transitionTime;
	}
	
	/// <summary>
	/// Places the rig at once, makes snapTo the resting anchor and cancels any running blend. A
	/// targetTransform is blended to only after the Animator state finishes. skipFrame leaves the
	/// snapped pose untouched for one LateUpdate.
	/// </summary>
	public void SnapCamera(Transform snapTo, Transform targetTransform = null, bool skipFrame = false)
	{
		T.position = snapTo.position;
		T.rotation = snapTo.rotation;
		
		fromTransform = snapTo;
		toTransform = targetTransform;
		
		SkipFrame = skipFrame;
		lerpCounter = 0f;
	}
	
	/// <summary>
	/// Acts only in InGame and starts the fade in both directions. Turning sights on blends from
	/// the cannon's camera position to its muzzle over ironSightsTime without hiding the HUD, and
	/// turning them off blends back. When leaving sights on the sniper, disableSniperFireButton
	/// tints the fire button and bounces the sights icon; otherwise both return to their idle look.
	/// </summary>
	public void SetIronSights(bool on, bool disableSniperFireButton = true)
	{
		if (GameManager.State != GameManager.GameState.InGame) {
			return;
		}
		
		UIFadeToBlack.Inst.FadeIn(7f, UIFadeToBlack.FadeType.UnderUI);
		
		if (on) {
			MoveCamera(CannonControl.Inst.CurrentCannon.cameraPosition, CannonControl.Inst.CurrentCannon.cannonEnd, ironSightsTime, false);
			enableIronSightsNextFrame = true;
			GameManager.Inst.SwitchOffSubModels();
			controls.currentReticle.Hide();
			controls.currentReticle = controls.CurrentCannon.ironSightsReticle;
			controls.currentReticle.Show();
			
			if (CannonControl.Inst.CurrentCannon.type == Level.CannonSniper) {
				fireButton.color = Color.white;
				ironSightsButtonAnim.Play("Idle", 0, 0f);
			}				
		} else {
			MoveCamera(CannonControl.Inst.CurrentCannon.cannonEnd, CannonControl.Inst.CurrentCannon.cameraPosition, ironSightsTime, false);
			disableIronSightsNextFrame = true;
			if (!GameScripter.CurrentFlightMode) {
				GameManager.Inst.SwichSubModels(true);
			}
			controls.currentReticle.Hide();
			controls.currentReticle = controls.CurrentCannon.mainReticle;
			controls.currentReticle.Show();
			
			if (CannonControl.Inst.CurrentCannon.type == Level.CannonSniper && disableSniperFireButton) {
				fireButton.color = buttonTintColor;
				ironSightsButtonAnim.Play("Bounce", 0, 0f);
			} else {
				fireButton.color = Color.white;
				ironSightsButtonAnim.Play("Idle", 0, 0f);
			}
		}
		
		IronSights = on;
	}
	
	/// <summary>
	/// Uses the default argument, so toggling off on the sniper always tints the fire button.
	/// </summary>
	public void ToggleIronSights()
	{
		SetIronSights(!IronSights);
	}
	
	/// <summary>
	/// Hides both overlays only; the field of view, reticle and IronSights stay as they are.
	/// </summary>
	public void RemoveIronSightsUI()
	{
		sniperSightUI.SetActive(false);
		sightUI.SetActive(false);
	}
}
