/*
 * On a key press, shifts the object sideways by TranslateDistance: A moves it toward its right and
 * D toward its left. It can also shift the child trails by the same amount.
 */
using UnityEngine;
using PigeonCoopToolkit.Effects.Trails;

public class TankTranslator : MonoBehaviour
{
	public float TranslateDistance;
	public bool TrailTranslationEnabled;
	
	void Update()
	{
		Vector3 translation = Vector3.zero;
		// If both keys go down in the same frame, only A applies.
		if (Input.GetKeyDown(KeyCode.A)) {
			translation = transform.right * TranslateDistance;
		}
		else if (Input.GetKeyDown(KeyCode.D)) {
			translation = -transform.right * TranslateDistance;
		}
		
		if (translation != Vector3.zero) {
			transform.Translate(translation, Space.World);
			// The trails get the same world offset, so they move along with the object.
			if (TrailTranslationEnabled) {
				foreach (TrailRenderer_Base trail in GetComponentsInChildren<TrailRenderer_Base>()) {
					trail.Translate(translation);
				}
			}
		}
	}
}
