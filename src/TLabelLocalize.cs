using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The texts of the game, read from the resource Localization (lines key=text); an unknown key
/// gives the key itself.
/// </summary>
public class TLabelLocalize : Singleton<TLabelLocalize> {
    private const string PATH_RESOURCE_LOCALIZATION = "Localization";

    private Dictionary<string, string> texts;

    void Awake() {
        texts = new Dictionary<string, string>();
        TextAsset textAsset = Resources.Load<TextAsset>(PATH_RESOURCE_LOCALIZATION);
        foreach (string line in textAsset.text.Split('\n')) {
            int index = line.IndexOf('=');
            if (index > 0) {
                texts[line.Substring(0, index).Trim()] = line.Substring(index + 1).Trim();
            }
        }
    }

    public string GetTextByKey(string key) {
        string text;
        return texts.TryGetValue(key, out text) ? text : key;
    }
}
