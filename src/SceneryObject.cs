/*
 * Exposes a scenery piece's transform and renderer, and clears Seen at Start.
 */
using UnityEngine;

public class SceneryObject : MonoBehaviour {
	public Transform t;
	public Renderer r;
	public bool Seen {get;set;}
	
	void Start() {
		Seen = false;
	}
}
