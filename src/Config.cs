/*
 * Loads the game's settings: Init reads the Resources/Config text asset as one flat JSON object,
 * copies each named key into a static property that only this class sets, and then calls onLoaded.
 * Until Init gets that far, every property keeps its default, null or false.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The game's settings (servers, content, analytics, Adjust), read from the text asset Resources/Config.
/// </summary>
public static class Config
{
    public static string ServerURL { get; private set; }
    public static string CmsURL { get; private set; }
    public static string AnalyticsURL { get; private set; }
    public static string AnalyticsId { get; private set; }
    public static string AndroidURL { get; private set; }
    public static bool AdjustEnabled { get; private set; }
    public static string AdjustAndroidAppToken { get; private set; }
    public static string AdjustIOSAppToken { get; private set; }
    public static string AdjustEnvironment { get; private set; }
    public static string AdjustLoggingLevel { get; private set; }
    public static string GameVersion { get; private set; }
    public static bool CheatsEnabled { get; private set; }

    public static void Init(Action onLoaded, MonoBehaviour owner)
    {
        // With no asset, Init logs and returns before onLoaded, so the callback never runs and all
        // settings stay at their defaults.
        var asset = Resources.Load("Config") as TextAsset;
        if (asset == null)
        {
            Debug.LogError("Config: Resources/Config is missing");
            return;
        }

        // Json.NET gives JSON strings as string and true/false as bool, which the casts below rely
        // on. A missing key throws KeyNotFoundException and a value of another JSON type fails its
        // cast; either way onLoaded is not called.
        var settings = JsonConvert.DeserializeObject<Dictionary<string, object>>(asset.text);
        ServerURL = (string)settings["ServerURL"];
        CmsURL = (string)settings["CmsURL"];
        AnalyticsURL = (string)settings["AnalyticsURL"];
        AnalyticsId = (string)settings["AnalyticsId"];
        AndroidURL = (string)settings["AndroidURL"];
        AdjustEnabled = (bool)settings["AdjustEnabled"];
        AdjustAndroidAppToken = (string)settings["AdjustAndroidAppToken"];
        AdjustIOSAppToken = (string)settings["AdjustIOSAppToken"];
        AdjustEnvironment = (string)settings["AdjustEnvironment"];
        AdjustLoggingLevel = (string)settings["AdjustLoggingLevel"];
        GameVersion = (string)settings["GameVersion"];
        CheatsEnabled = (bool)settings["CheatsEnabled"];

        // Runs on the caller's thread right after every property is set, so the callback can read
        // them at once.
        onLoaded();
    }
}
