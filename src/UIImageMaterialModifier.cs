/*
 * Gives the image its own copy of its material, writes value to the named float property every
 * frame, and destroys the copy with the component.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIImageMaterialModifier : MonoBehaviour {
    public Image image;
    public string propertyName;
    public float value = 0;

    Material mat;

    void Awake() {
        mat = new Material(image.material);
        image.material = mat;
    }

    void Update() {
        mat.SetFloat(propertyName, value);
    }

    void OnDestroy() {
        Destroy(mat);
    }
}
