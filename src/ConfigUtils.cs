/// <summary>
/// Values derived from the settings.
/// </summary>
public static class ConfigUtils
{
    /// <summary>
    /// The settings' version with the build revision, e.g. "1.0.0.0".
    /// </summary>
    public static string GameVersion
    {
        get { return Config.GameVersion + "." + Version.BuildRevision.kSvnRevision; }
    }
}
