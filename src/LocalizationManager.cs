/*
 * Loads the text table on the first lookup and returns the text for a key, formatted with any
 * arguments; a null or unknown key comes back unchanged.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Texts from Resources/Localization/English.txt, one "key=text" a line; {0} marks an argument.
/// </summary>
public static class LocalizationManager
{
    private static Dictionary<string, string> _texts;

    public static string GetLocalizedString(string key, params string[] args)
    {
        if (_texts == null)
            _texts = Load();

        string text;
        if (key == null || !_texts.TryGetValue(key, out text))
            return key;

        return args.Length > 0 ? string.Format(text, args) : text;
    }

    private static Dictionary<string, string> Load()
    {
        var texts = new Dictionary<string, string>();
        var asset = Resources.Load<TextAsset>("Localization/English");
        if (asset == null)
            return texts;

        foreach (var line in asset.text.Split('\n'))
        {
            var divide = line.IndexOf('=');
            // Only the first '=' splits, so texts may hold '='; lines without one or starting with
            // one are skipped. Example: "Title = Hi\r" gives key "Title" and value " Hi".
            if (divide > 0)
                texts[line.Substring(0, divide).Trim()] = line.Substring(divide + 1).TrimEnd('\r');
        }

        return texts;
    }
}
