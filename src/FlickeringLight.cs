/*
 * Varies a light's intensity along Perlin noise over time; with min 1 and max 3, a noise value of
 * 0.5 gives an intensity of 2.
 */
using UnityEngine;

public class FlickeringLight : MonoBehaviour 
{
    public float speed;
    public float minIntensity;
    public float maxIntensity;

    private Light l;

    private void Update () 
    {
        if (!l) l = GetComponent<Light>();
        l.intensity = (maxIntensity - minIntensity) * Mathf.PerlinNoise(Time.time * speed, 0) + minIntensity;
	}
}
