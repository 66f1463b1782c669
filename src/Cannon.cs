/*
 * Base for cannon types: subclasses supply initialization, a per-frame update, fire-button
 * handling and help screens. The shared Rotate turns the camera pivot and every listed rotating
 * part from a single aim angle. The x aim drives xRotatingParts and the y aim drives
 * yRotatingParts. While the sniper cannon is in iron sights, its platform and barrel use the
 * sniper's own factors in place of each part's multiplier.
 */
using UnityEngine;

/// <summary>
/// Base abstract class encompassing all cannon types. Each new cannon creates a concrete class inheriting this.
/// </summary>
public abstract class Cannon : MonoBehaviour
{
	/// <summary>
	/// One transform driven by one aim axis, with Euler angles of axis times aim times multiplier
	/// plus offset. For example, axis (0,1,0), multiplier 0.5, offset (0,90,0) and an aim of 40
	/// give (0,110,0).
	/// </summary>
	[System.Serializable]
	public class RotatingPart
	{
		public Transform rotatingTransform;
		public float rotationMultiplier;
		public Vector3 rotationAxis;
		public Vector3 rotationOffset;
	}

	public Level type;
	public Direction direction;
	public Transform cameraPosition;
	public Transform spawnAimer;
	public Transform cannonEnd;
	public Transform cameraPivot;
	public RotatingPart[] xRotatingParts;
	public RotatingPart[] yRotatingParts;
	public Transform locatorPFXFire;
	public Animator anim;
	public Animator pirateAnim;
	
	public float rateOfFire;
	public float cannonballSpeed;
	
	public float cameraXDamping;
	public float cameraYDamping;
	public float camYRotOffset;
	public float minFireCamShakeDuration;
	public float maxFireCamShakeDuration;
	public float minFireCamShakeMagnitude;
	public float maxFireCamShakeMagnitude;
	
	public RectTransform reticleT;
	public RectTransform ironSightsReticleT;
	
	public UIReticle mainReticle;
	public UIReticle ironSightsReticle;
	
	public bool zoomable;
	
	protected float fireCounter;
	protected bool firePressed;
	
	/// <summary>
	/// Cached the first time sniper sights are seen, and found through the current cannon rather
	/// than this instance.
	/// </summary>
	private CannonSniper sniperCannon;
	private bool sniperSight;
	
	public abstract void Init();
	
	public abstract void CalledUpdate();

	public abstract void FireButtonDown();
	
	public abstract void FireButtonUp();
	
	public abstract void ShowHelpScreen(bool showAll = false);

	public void Rotate(Vector2 aimRot)
	{
		sniperSight = CameraManager.IronSights && CannonControl.Inst.CurrentCannon.type == Level.CannonSniper;
		
		if (sniperSight && !sniperCannon) {
			sniperCannon = CannonControl.Inst.CurrentCannon as CannonSniper;
		}
		
		// The pivot's y angle is aim x divided by cameraXDamping, and its z angle is aim y divided
		// by cameraYDamping plus camYRotOffset. For example, aim (30, 10) with dampings 2 and 5
		// and an offset of 3 gives (0, 15, 5).
		cameraPivot.localRotation = Quaternion.Euler(new Vector3(0f, aimRot.x / cameraXDamping, (aimRot.y / cameraYDamping) + camYRotOffset));
		
		for (int i = 0; i < xRotatingParts.Length; i++) {
			// Parts are matched by reference, so only the sniper's own platformT gets the
			// iron-sights factor.
			if (sniperSight && xRotatingParts[i].rotatingTransform == sniperCannon.platformT) {
				xRotatingParts[i].rotatingTransform.localRotation = Quaternion.Euler(xRotatingParts[i].rotationAxis * aimRot.x * sniperCannon.platformIronSightsRotFactor + xRotatingParts[i].rotationOffset);
			} else {
				xRotatingParts[i].rotatingTransform.localRotation = Quaternion.Euler(xRotatingParts[i].rotationAxis * aimRot.x * xRotatingParts[i].rotationMultiplier + xRotatingParts[i].rotationOffset);
			}
		}
		
		for (int i = 0; i < yRotatingParts.Length; i++) {
			// In the same way, only the sniper's barrelT uses barrelIronSightsRotFactor.
			if (sniperSight && yRotatingParts[i].rotatingTransform == sniperCannon.barrelT) {
				yRotatingParts[i].rotatingTransform.localRotation = Quaternion.Euler(yRotatingParts[i].rotationAxis * aimRot.y * sniperCannon.barrelIronSightsRotFactor + yRotatingParts[i].rotationOffset);
			} else {
				yRotatingParts[i].rotatingTransform.localRotation = Quaternion.Euler(yRotatingParts[i].rotationAxis * aimRot.y * yRotatingParts[i].rotationMultiplier + yRotatingParts[i].rotationOffset);
			}
		}
		
		// The raw y aim goes to Vertical only while the Animator's object is active.
		if (anim && anim.gameObject.activeSelf) {
			anim.SetFloat("Vertical", aimRot.y);
		}
	}
}
