using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fades a black image in front of the scene, either under the UI or over it. FadeOut goes to
/// black, FadeIn back to clear; the callback runs when the fade ends. Fades run in real time, so
/// they also finish while the game is paused.
/// </summary>
public class UIFadeToBlack : MonoBehaviour {

    public enum FadeType {
        UnderUI,
        OverUI
    }

    public Image underUI;
    public Image overUI;

    IEnumerator[] fades = new IEnumerator[2];

    private static UIFadeToBlack _inst;
    public static UIFadeToBlack Inst {
        get { return _inst ? _inst : _inst = FindObjectOfType<UIFadeToBlack>(); }
    }

    public void FadeIn(float duration, FadeType type, Action callback = null) {
        Fade(1f, 0f, duration, type, callback);
    }

    public void FadeOut(float duration, FadeType type, Action callback = null) {
        Fade(0f, 1f, duration, type, callback);
    }

    void Fade(float from, float to, float duration, FadeType type, Action callback) {
        // A new fade on the same layer replaces the one running there.
        if (fades[(int)type] != null) {
            StopCoroutine(fades[(int)type]);
        }
        StartCoroutine(fades[(int)type] = FadeRoutine(type == FadeType.OverUI ? overUI : underUI, from, to, duration, callback));
    }

    IEnumerator FadeRoutine(Image image, float from, float to, float duration, Action callback) {
        image.gameObject.SetActive(true);
        for (float t = 0f; t < duration; t += Time.unscaledDeltaTime) {
            image.color = EdUtils.SetAlpha(image.color, Mathf.Lerp(from, to, t / duration));
            yield return null;
        }
        image.color = EdUtils.SetAlpha(image.color, to);
        image.gameObject.SetActive(to > 0f);
        if (callback != null) {
            callback();
        }
    }
}
