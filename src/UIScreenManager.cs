/*
 * Keeps a list of named screen objects and switches them by name. Its first Update activates every
 * screen, the next leaves active only the ones named in initialScreens, and the third repeats that
 * pass and turns the component off. Inst finds the scene's instance on first use and caches it.
 * EnableScreen, DisableScreen and ToggleScreen act on every entry with the name, while IsEnabled
 * reads only the first match.
 */
using UnityEngine;

public class UIScreenManager : MonoBehaviour {

    public string[] initialScreens;
    [System.Serializable]
    public class UIScreen {
        public string name;
        public GameObject screen;
    }
    public UIScreen[] screens;

    bool isInitialized = false;
    bool defaultScreensEnabled = false;

    void Update() {
        // Turning off takes effect after this body runs once more, so the filtering pass runs on
        // two frames.
        if (isInitialized) {
            enabled = false;
        }
        if (defaultScreensEnabled) {
            foreach (UIScreen s in screens) {
                // A screen ends active only if some initial name matches, since a match activates
                // it and breaks; earlier mismatches only deactivate it in passing. With no initial
                // names the screen is left as it was.
                foreach (string name in initialScreens) {
                    if (s.name == name) {
                        s.screen.SetActive(true);
                        break;
                    }
                    else {
                        s.screen.SetActive(false);
                    }
                }
            }
            isInitialized = true;
        }
        else {
            foreach (UIScreen s in screens) {
                // The inner loop only repeats the same call, so an empty initialScreens activates
                // nothing on this frame.
                foreach (string name in initialScreens) {
                    s.screen.SetActive(true);
                }
            }
            defaultScreensEnabled = true;
        }
    }

    #region Singleton
    private static UIScreenManager _inst = null;
    public static UIScreenManager Inst {
        get {
            // Unity's bool check treats a destroyed instance as missing, so the search reruns
            // then, and on every call while none exists.
            return _inst ? _inst : _inst = FindObjectOfType<UIScreenManager>();
        }
    }
    #endregion

    public void EnableScreen(string screenName) {
        foreach (UIScreen s in screens) {
            if (s.name == screenName) {
                s.screen.SetActive(true);
            }
        }
    }

    public void DisableScreen(string screenName) {
        foreach (UIScreen s in screens) {
            if (s.name == screenName) {
                s.screen.SetActive(false);
            }
        }
    }

    public void ToggleScreen(string screenName) {
        foreach (UIScreen s in screens) {
            if (s.name == screenName) {
                s.screen.SetActive(!s.screen.activeSelf);
            }
        }
    }

    public bool IsEnabled(string screenName) {
        foreach (UIScreen s in screens) {
            if (s.name == screenName) {
                return s.screen.activeSelf;
            }
        }
        return false;
    }
}
