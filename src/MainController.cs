using System;
using BountyStars;
using Popups;
using Rennelor;
using Rennelor.Console;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Owns the game's services; kept across scene loads. Each time the Startup scene loads it runs
/// the start-up steps (CoreState), then loads the hub.
/// </summary>
public class MainController : MonoBehaviourSingleton<MainController>
{
    private string _lcdUserId;

    public CoreState CoreState { get; private set; }
    public PopupController PopupController { get; private set; }
    public AnalyticsController AnalyticsController { get; private set; }
    public AchievementsController AchievementsController { get; private set; }

    public GameAPI GameAPI
    {
        get { return CoreState.GameAPI; }
    }

    /// <summary>
    /// The game's content, once loaded.
    /// </summary>
    public CMS.CMSData CMSData
    {
        get { return CoreState.CMSData; }
    }

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        ConsoleRegistry.Init(Cheats.ConsoleCommands());
#if CONSOLE_DISPLAY
        gameObject.AddComponent<ConsoleDisplay>();
#endif
        CoreState = new CoreState();
        PopupController = gameObject.AddComponent<PopupController>();
        AchievementsController = new AchievementsController();
        UnityEngine.SceneManagement.SceneManager.sceneLoaded += OnSceneLoaded;
    }

    void OnDestroy()
    {
        UnityEngine.SceneManagement.SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if (scene.name != BountyStars.SceneManager.SceneName.Startup.ToString())
            return;

        CoreState.Startup(delegate
        {
            BountyStars.SceneManager.LoadScene(BountyStars.SceneManager.SceneName.Hub, BountyStars.SceneManager.SceneName.Bootstrap);
        }, delegate
        {
            Debug.Log("Start-up step: " + CoreState.GetState());
        });
    }

    public void InitAnalyticsController()
    {
        if (AnalyticsController == null)
        {
            AnalyticsController = gameObject.AddComponent<AnalyticsController>();
            AnalyticsController.Init();
        }
    }

    public void RetrieveLCDLoginDetails(Action<string, string> onLoggedIn)
    {
        LCD.LcdLogin.Login(delegate (string userId, string accessToken)
        {
            _lcdUserId = userId;
            onLoggedIn(userId, accessToken);
        });
    }

    public string GetLCDUserId()
    {
        return _lcdUserId ?? PlayerPrefs.GetString("last_known_lcd_user");
    }
}
