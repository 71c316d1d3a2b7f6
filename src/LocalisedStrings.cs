using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The game's text by key, from the text asset Resources/LocalisedStrings.
/// </summary>
public static class LocalisedStrings
{
    private static Dictionary<string, string> _strings = new Dictionary<string, string>();

    public static void LoadStrings(MonoBehaviour owner, Action<Dictionary<string, string>> onLoaded)
    {
        var asset = Resources.Load("LocalisedStrings") as TextAsset;
        _strings = asset == null
            ? new Dictionary<string, string>()
            : JsonConvert.DeserializeObject<Dictionary<string, string>>(asset.text);
        onLoaded(_strings);
    }

    /// <summary>
    /// The text for key; the key itself, with a warning, when there is none.
    /// </summary>
    public static string FindStringForKey(string key)
    {
        string text;
        if (_strings.TryGetValue(key, out text))
            return text;

        Debug.LogWarning("LocalisedStrings: no string for key " + key);
        return key;
    }
}
