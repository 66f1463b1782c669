/*
 * Drives two cannon-move sounds, one for each rotation axis, from how fast the cannon is turning.
 * SetCannonAudio starts both clips on a cannon transform. Update then maps each axis's speed
 * through the curves to a volume and a pitch. CannonRotDelta must be set by other code for the
 * sounds to follow the cannon.
 */
using UnityEngine;

/// <summary>
/// Takes independent audio clips and plays them simulaneously, mixing volume according to position and speed
/// </summary>
public class AudioManager : MonoBehaviour
{
	public float cannonMaxRotSpeed;
	public AnimationCurve cannonVolumeRamp;
	public AnimationCurve cannonPitchRamp;
	public Transform cannonTransform;
	
	/// <summary>
	/// Found with FindObjectOfType on first use and cached; while none exists, each access searches
	/// again and returns null.
	/// </summary>
	private static AudioManager _inst;
	public static AudioManager Inst
	{
		get
		{
			if (_inst)
				return _inst;
			
			_inst = FindObjectOfType<AudioManager>();
			return _inst;
		}
	}

	private AudioObject cannonXAudio;
	private AudioObject cannonYAudio;

	public Vector2 CannonRot {
		get;
		set;
	}
	
	public Vector2 CannonRotDelta {
		get;
		set;
	}

	void Update()
	{
		if (!cannonXAudio || !cannonYAudio) {
			return;
		}

		// Dividing by cannonMaxRotSpeed scales the speed for the curves, and Abs drops the
		// direction. For example, a delta of (-2, 1) with a max of 4 gives (0.5, 0.25).
		Vector2 rotSpeed = CannonRotDelta / cannonMaxRotSpeed;
		rotSpeed = new Vector2(Mathf.Abs(rotSpeed.x), Mathf.Abs(rotSpeed.y));
		cannonXAudio.volume = cannonVolumeRamp.Evaluate(rotSpeed.x);
		cannonXAudio.pitch = cannonPitchRamp.Evaluate(rotSpeed.x);
		cannonYAudio.volume = cannonVolumeRamp.Evaluate(rotSpeed.y);
		cannonYAudio.pitch = cannonPitchRamp.Evaluate(rotSpeed.y);
	}

	public void SetCannonAudio(Transform cannonTransform)
	{
		// The previous pair is stopped before it is replaced. If the cannon is inactive, the
		// stopped pair stays assigned and no new pair starts.
		if (cannonXAudio && cannonYAudio) {
			cannonXAudio.Stop();
			cannonYAudio.Stop();
		}

		if (cannonTransform.gameObject.active) {
			cannonXAudio = AudioController.Play("CannonMove_LR", cannonTransform);
			cannonYAudio = AudioController.Play("CannonMove_UD", cannonTransform);
		}
	}
}
