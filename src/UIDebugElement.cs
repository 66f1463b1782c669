/*
 * Hides its object at start unless running in a development player build outside the editor.
 */
using UnityEngine;

public class UIDebugElement : MonoBehaviour {

    void Start() {
        if (!Debug.isDebugBuild || Application.isEditor) {
            gameObject.SetActive(false);
        }
    }
}
