/*
 * A serializable bundle of fog, ambient and skybox tint colours.
 */
using UnityEngine;

[System.Serializable]
public class HueSet
{
    public Color fogColour;
    public Color ambientLightColour;
    public Color skyBoxTint;
}
