/*
 * Spawns a vignette as a child object. Start places it just past the main camera's near plane and
 * scales it to fill the view. SetIntensity and ResetIntensity write the material's _Intensity
 * value.
 */
using UnityEngine;

public class SimpleVignetteScreenFit : MonoBehaviour
{
	public GameObject vignettePrefab;
	public float startIntensity;

	private Transform vignette;
	private Camera cam;
	private Material mat;
	
	void Awake()
	{
		cam = Camera.main;

		GameObject vign = (GameObject)Instantiate (vignettePrefab);
		vign.transform.parent = transform;
		vignette = vign.transform;
		mat = vign.renderer.material;
	}

	void Start()
	{
		// 0.01 beyond the near plane keeps the quad from being clipped.
		float dist = cam.nearClipPlane + 0.01f;
		vignette.position = cam.transform.position + cam.transform.forward * dist;
		// The visible height at distance d is 2·d·tan(fov/2), so a fov of 60 at d 0.31 gives about
		// 0.358. The width is that height times the aspect ratio.
		float height = Mathf.Tan(cam.fov * Mathf.Deg2Rad * 0.5f) * dist * 2f;
		vignette.localScale = new Vector3(height * cam.aspect, height, 0f);
		SetIntensity(startIntensity);
	}
	
	public void SetIntensity(float intensity)
	{
		mat.SetFloat("_Intensity", intensity);
	}
	
	public void ResetIntensity()
	{
		mat.SetFloat("_Intensity", startIntensity);
	}
}
