/*
 * Mirrors a slider onto the sniper cannon's zoom. Whenever the slider differs from the stored
 * value, it sets the normalised zoom, shows the returned factor with one decimal and an x, and
 * moves the Zoom animation to that point. The animator's speed is held at zero, so the animation
 * only moves when this script sets its position.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIZoomScroll : MonoBehaviour {

    public CannonSniper cannonSniper;

    public Slider zoomSlider;
    public Animator zoomSliderAnimator;
    public Text zoomAmountText;

    [HideInInspector]
    public float currentZoomAmount;

    void Start() {
        currentZoomAmount = 0;
        zoomSliderAnimator.speed = 0;

        float zoom = cannonSniper.SetNormalisedZoom(zoomSlider.value);
        // The stored value is capped at 0.99, so with the slider at 1 the compare in Update
        // differs every frame and the zoom is applied again each frame.
        currentZoomAmount = Mathf.Clamp(zoomSlider.value, 0f, 0.99f);
        zoomAmountText.text = zoom.ToString("0.0") + "x";

        zoomSliderAnimator.Play("Zoom", 0, currentZoomAmount);
    }

    void Update() {
        if (zoomSlider.value != currentZoomAmount) {
            float zoom = cannonSniper.SetNormalisedZoom(zoomSlider.value);
            currentZoomAmount = Mathf.Clamp(zoomSlider.value, 0f, 0.99f);
            zoomAmountText.text = zoom.ToString("0.0") + "x";

            zoomSliderAnimator.Play("Zoom", 0, currentZoomAmount);
        }
    }
}
