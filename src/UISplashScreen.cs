/*
 * Holds a splash image, its sprites and the loading screen; Start does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISplashScreen : MonoBehaviour {

    public bool debug;
    public UILoadingScreen loadingScreen;
    public Image callezoBrothersSplash;
    public Sprite[] splashImages;

    void Start() {
    }

}
