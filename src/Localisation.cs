using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Gives the game's strings and fonts in the current language. The strings are in
/// Localisation.tsv: a KEY column, then a column per language named as in Language; a string
/// missing in a language stays as its key.
/// </summary>
public class Localisation : MonoBehaviour {

    public Language language;
    public Font[] languageFonts;

    Dictionary<string, string> strings;

    private static Localisation _inst;
    public static Localisation Inst {
        get { return _inst ? _inst : _inst = FindObjectOfType<Localisation>(); }
    }

    public string GetLocalisedString(string key) {
        if (strings == null) {
            LoadStrings();
        }
        string s;
        return strings.TryGetValue(key, out s) && s != string.Empty ? s : key;
    }

    /// <summary>
    /// The language's font, or the text's own font when the language has none.
    /// </summary>
    public Font GetLocalisedFont(Text text) {
        return GetLocalisedFont(text.font);
    }

    public Font GetLocalisedFont(Font font) {
        int i = (int)language;
        return languageFonts != null && i < languageFonts.Length && languageFonts[i] ? languageFonts[i] : font;
    }

    void LoadStrings() {
        strings = new Dictionary<string, string>();
        using (StreamReader reader = new StreamReader(typeof(Localisation).Assembly.GetManifestResourceStream("Localisation.tsv"))) {
            int column = System.Array.IndexOf(reader.ReadLine().Split('\t'), language.ToString());
            string line;
            while ((line = reader.ReadLine()) != null) {
                string[] cells = line.Split('\t');
                if (column > 0 && column < cells.Length) {
                    strings[cells[0]] = cells[column];
                }
            }
        }
    }
}
