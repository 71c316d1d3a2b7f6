using Rennelor;

/// <summary>
/// The development switches. They count only while the "CheatsEnabled" setting is on.
/// </summary>
public class Cheats : MonoBehaviourSingleton<Cheats>
{
    public bool DisableLCD;
    public bool BurkeAndBestDev;
    public bool ShowCrewIds;
    public bool LoadLocalWherePossible;

    public static bool Enabled
    {
        get { return Config.CheatsEnabled; }
    }
}
