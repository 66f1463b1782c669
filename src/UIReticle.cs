using UnityEngine;

/// <summary>
/// A cannon's aiming reticle: shown or hidden, tinted while over a target, and played on firing.
/// power is the charge shown by the reticle.
/// </summary>
public class UIReticle : MonoBehaviour {

    public UIBarFill chargeBar;
    public Component[] tintTargets;
    public Color[] tintColours;
    public Animator anim;
    public float power;

    public int Tint { get; private set; }

    public void Show() {
        gameObject.SetActive(true);
    }

    public void Hide() {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 0 is the colour with no target under the reticle, 1 the colour over a target.
    /// </summary>
    public void TintReticle(int tint) {
        Tint = tint;
        for (int i = 0; i < tintTargets.Length; i++) {
            ((UnityEngine.UI.Graphic)tintTargets[i]).color = tintColours[tint];
        }
    }

    public void Fire() {
        if (anim) {
            anim.Play("Fire", 0, 0f);
        }
    }

    void Update() {
        if (anim) {
            anim.SetFloat("Power", power);
        }
    }
}
