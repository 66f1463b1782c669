/*
 * Awake flips active, so the inspector value is inverted at start; onTarget shows when active,
 * offTarget otherwise.
 */
using UnityEngine;

public class UIToggle : MonoBehaviour {

    public bool active;
    public GameObject onTarget;
    public GameObject offTarget;

    void Awake() {
        Toggle();
    }

    public void Toggle() {
        active = !active;
        onTarget.SetActive(active);
        offTarget.SetActive(!active);
    }
}
