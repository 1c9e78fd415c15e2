using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Texts of the current language by key. The strings live in Resources/Localization, one line per
/// key: the key, the EN text and the CN text, separated by tabs. An unknown key gives the key back.
/// </summary>
public static class LocalizationText
{
    private static string language = "EN";
    private static Dictionary<string, string[]> texts;

    public static void SetLanguage(string lang)
    {
        language = lang;
    }

    public static string GetLanguage()
    {
        return language;
    }

    public static string GetText(string key)
    {
        if (texts == null)
        {
            texts = new Dictionary<string, string[]>();
            TextAsset file = Resources.Load<TextAsset>("Localization");
            foreach (string line in file.text.Split('\n'))
            {
                string[] parts = line.TrimEnd('\r').Split('\t');
                if (parts.Length >= 3)
                    texts[parts[0]] = parts;
            }
        }
        string[] entry;
        if (key == null || !texts.TryGetValue(key, out entry))
            return key;
        return language == "CN" ? entry[2] : entry[1];
    }
}
