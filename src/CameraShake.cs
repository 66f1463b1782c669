/*
 * Produces a random offset each frame that CameraManager adds to the rig's position, sized by
 * shakeCurve over the shake's progress. ShakeCam starts or restarts a shake, Update counts it
 * down, and StopShake ends it at once.
 */
using UnityEngine;

/// <summary>
/// Moves the camera slightly during screen shake events
/// </summary>
public class CameraShake : MonoBehaviour
{
	public AnimationCurve shakeCurve;
	public float maxMovementDist;
	
	private Transform t;
	
	private float shakeCounter;
	private float curDuration;
	private float curMagnitude;

	private Vector3 origPos;

	public Vector3 ShakePos
	{
		get
		{
			if (shakeCounter > 0f) {
				// The curve is sampled at progress from 0 to 1; for example, a 1 s shake with 0.25
				// s left samples 0.75. Each offset component falls between 0 and magMult, so the
				// offset is never negative.
				float magMult = shakeCurve.Evaluate(1f-(shakeCounter/curDuration)) * curMagnitude * maxMovementDist;
				return new Vector3(Random.Range(0f, magMult), Random.Range(0f, magMult), Random.Range(0f, magMult));
			} else {
				return Vector3.zero;
			}
		}
	}

	private static CameraShake _inst;
	public static CameraShake Inst
	{
		get
		{
			if (_inst)
				return _inst;
			
			_inst = FindObjectOfType<CameraShake> ();
			return _inst;
		}
	}
	
	void Start()
	{
		t = transform;
	}
	
	void Update()
	{
		// The counter drops below zero on the frame after it runs out. Update then restores the
		// saved local position once and sets the counter back to 0.
		if (shakeCounter < 0f) {
			shakeCounter = 0f;
			t.localPosition = origPos;
		} else if (shakeCounter > 0f) {
			shakeCounter -= Time.deltaTime;
		}
	}
	
	public void ShakeCam(float duration, float magnitude)
	{
		// The resting position is saved only when no shake is running, so overlapping shakes keep
		// the first saved position. A new call replaces the duration and magnitude instead of
		// adding to them.
		if (shakeCounter == 0f) {
			this.origPos = transform.localPosition;
		}
		
		shakeCounter = curDuration = duration;
		curMagnitude = magnitude;
	}
	
	public void StopShake()
	{
		shakeCounter = 0f;
	}
}
