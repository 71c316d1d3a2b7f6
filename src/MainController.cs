using Rennelor;
using Rennelor.Console;
using UnityEngine;

/// <summary>
/// Owns the game's services; kept across scene loads.
/// </summary>
public class MainController : MonoBehaviourSingleton<MainController>
{
    /// <summary>
    /// The game's content, once loaded.
    /// </summary>
    public CMS.CMSData CMSData;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        ConsoleRegistry.Init(Cheats.ConsoleCommands());
#if CONSOLE_DISPLAY
        gameObject.AddComponent<ConsoleDisplay>();
#endif
    }
}
