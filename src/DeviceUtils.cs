using System.Globalization;

/// <summary>
/// The device's locale and language.
/// </summary>
public static class DeviceUtils
{
    /// <summary>
    /// Language and region, e.g. "en_GB"; "en_US" when the device names none.
    /// </summary>
    public static string GetLocale()
    {
        string name = CultureInfo.CurrentCulture.Name;
        return string.IsNullOrEmpty(name) ? "en_US" : name.Replace('-', '_');
    }

    /// <summary>
    /// The two-letter language, e.g. "en".
    /// </summary>
    public static string GetLanguage()
    {
        return GetLocale().Substring(0, 2);
    }
}
