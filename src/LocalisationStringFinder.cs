using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Puts its Text into the current language: the text's own content is the key.
/// </summary>
public class LocalisationStringFinder : MonoBehaviour {

    public Text text;

    void Start() {
        text.text = Localisation.Inst.GetLocalisedString(text.text);
        text.font = Localisation.Inst.GetLocalisedFont(text);
    }
}
