/*
 * Turns a handle's anchored position into static horizontal and vertical inputs between -1 and 1
 * each frame and shows both on labels.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIJoystickControl : MonoBehaviour {

    RectTransform containerRect;
    public RectTransform scrollHandle;
    float range;
    [HideInInspector] 
    public static float inputHorizontal = 0;
    [HideInInspector] 
    public static float inputVertical = 0;
    public Text labelHoriz;
    public Text labelVert;

    void Awake() {
        containerRect = GetComponent<RectTransform>();

        // Both axes divide by the container's width, so a handle 50 units right in a 100-wide
        // container gives 0.5.
        range = containerRect.sizeDelta.x;
    }

    void Update() {

        inputHorizontal = Mathf.Clamp(scrollHandle.anchoredPosition.x / range, -1f, 1f);
        inputVertical = Mathf.Clamp(scrollHandle.anchoredPosition.y / range, -1f, 1f);

        labelHoriz.text = "Horizontal: " + inputHorizontal.ToString();
        labelVert.text = "Vertical: " + inputVertical.ToString();
    }
}
