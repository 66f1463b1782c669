/*
 * Shows the loading container and hides the main menu on Awake; LoadComplete starts a fade and
 * swaps them back.
 */
using UnityEngine;

public class UILoadingScreen : MonoBehaviour {

    public GameObject loadingScreenContainer;
    public GameObject mainMenuContainer;

    void Awake() {
        loadingScreenContainer.SetActive(true);
        mainMenuContainer.SetActive(false);
    }

    public void LoadComplete() {
        UIFadeToBlack.Inst.FadeIn(0.5f, UIFadeToBlack.FadeType.OverUI, null);
        // The low-end check runs one frame after the fade starts and the container swap one frame
        // after that.
        StartCoroutine(EdUtils.NextFrame(() => {
            LowEndDevice.Inst.CheckLowEnd();
            StartCoroutine(EdUtils.NextFrame(() => {
                loadingScreenContainer.SetActive(false);
                mainMenuContainer.SetActive(true);
            }));
        }));
        
    }


}
