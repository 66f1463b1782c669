/*
 * ShowJam asks the vignette animator to play its Static state and then its Flash state within one
 * call.
 */
using UnityEngine;

public class UIScreenCrack : MonoBehaviour {

    public Animator vignetteAnim;

    public enum Quadrant { TopRight, BottomRight, TopLeft, BottomLeft }

    int spriteCount = 0;

    void Update() {

    }

    public void Hit(Quadrant q) {

    }

    public void ShowSprite(Vector2 screenPos) {

    }

    public void ShowJam() {
        vignetteAnim.Play("Static");
        vignetteAnim.Play("Flash");
    }
}
