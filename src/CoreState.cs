using System;
using System.Collections.Generic;
using BountyStars.Api.State.Users.Responses;
using CMS;
using com.adjust.sdk;
using Rennelor;
using UnityEngine;
using UnityEngine.Analytics;
using BountyStars;

public class CoreState
{
    #region Properties
    public enum State
    {
        LoadConfig,
        Cleanup,
        LcdLogin,
        ServerLogin,
        LoadCMS,
        AdjustSetup,
        UserSetup,
        Initialised
    }
    #endregion

    #region Fields
    private State _state;
    private Action _onStartupComplete;
    private Action _onStartupProgress;

    private string _lcdUserId;
    private string _lcdAccessToken;
    private bool _reloginRequired;
    #endregion

    #region Members
    public CMSData CMSData = null;
    public GameAPI GameAPI = null;

    private static bool _adjustStarted = false;
    #endregion

    #region Static Methods

    public static bool LCD_ENABLED()
    {
        bool lcdEnabled = true;
        if (Cheats.Enabled)
        {
            if (Cheats.Instance.DisableLCD)
            {
                lcdEnabled = false;
            }
        }
        return lcdEnabled;
    }

    #endregion

    #region Core State Methods
    public State GetState()
    {
        return _state;
    }

    public void Startup(Action onStartupComplete, Action onStartupProgress)
    {
        Debug.Log("CoreState Startup Time is: " + DateTime.Now.ToLongTimeString());

        _onStartupComplete = onStartupComplete;
        _onStartupProgress = onStartupProgress;
       
        Debug.Log("Screen.dpi: " + Screen.dpi);

        if (_state != State.LoadConfig)
        {
            if (User.Instance != null)
                User.Instance.ClearData();
            CMSData = null;
            _state = State.Cleanup;
        }
        NextStep();
    }


    private void NextStep()
    {
        if (_onStartupProgress != null )
            _onStartupProgress.Invoke();

        switch (_state)
        {
            case State.LoadConfig:
                Debug.Log("CoreState LoadConfig Time is: " + DateTime.Now.ToLongTimeString());
                LocalisedStrings.LoadStrings(MainController.Instance, delegate (Dictionary<string, string> localisedStrings)
                {
                    Config.Init(delegate
                    {
                        Debug.Log("CoreState ConfigLoaded Time is: " + DateTime.Now.ToLongTimeString());

                        GameAPI = new GameAPI(Config.ServerURL);
                        MainController.Instance.InitAnalyticsController();

                        _state += 2;
                        NextStep();
                    }, MainController.Instance);
                });
                break;

            case State.Cleanup:
                Debug.Log("CoreState Cleanup Time is: " + DateTime.Now.ToLongTimeString());
                AnalyticsController.Boot("game_restart");
                _state++;
                NextStep();
                break;

            case State.LcdLogin:
                Debug.Log("CoreState LCDLogin Start Time is: " + DateTime.Now.ToLongTimeString());

                if (LCD_ENABLED())
                {
                    AnalyticsController.Boot("lcd_login_start");
                    MainController.Instance.RetrieveLCDLoginDetails(delegate (string userId, string accessToken)
                    {
                        Debug.Log("CoreState LCDLogin End Time is: " + DateTime.Now.ToLongTimeString());

                        _lcdUserId = userId;
                        _lcdAccessToken = accessToken;

                        AnalyticsController.Boot("lcd_login_complete");
                        PlayerPrefs.SetString("last_known_lcd_user", _lcdUserId);
                        PlayerPrefs.SetString("last_known_lcd_token", _lcdAccessToken);

                        _state++;
                        NextStep();
                    });
                }
                else
                {
                    Debug.Log("CoreState skipping LCD");
                    _lcdUserId = PlayerPrefs.GetString("last_known_lcd_user");
                    _lcdAccessToken = PlayerPrefs.GetString("last_known_lcd_token");

                    MainController.Instance.AchievementsController.Authenticate(null);

                    _state++;
                    NextStep();
                }
                break;
                
            case State.ServerLogin:
                Debug.Log("CoreState ServerLogin Start Time is: " + DateTime.Now.ToLongTimeString());

                AnalyticsController.Boot("server_login_start");
                _state++;
                GameAPI.Login(NextStep,
                _lcdUserId, _lcdAccessToken, true, (url) =>
                {
                    Debug.Log("CoreState ServerLogin End CMS Update Required Time is: " + DateTime.Now.ToLongTimeString());
                    AnalyticsController.Boot("content_update_required");
                    _reloginRequired = true;
                    NextStep();
                    return true;
                }, true);
                break;  

            case State.LoadCMS:
                Debug.Log("CoreState LoadCMS: Start Time is: " + DateTime.Now.ToLongTimeString());

                AnalyticsController.Boot("cms_load_start");
                var loader = new CMSLoading();
                loader.LoadCMSData(MainController.Instance, delegate (Dictionary<string, object> loadedData)
                {
                    Debug.Log("CoreState LoadCMS: Load End Time is: " + DateTime.Now.ToLongTimeString());

                    CMSData = new CMSData(loadedData);

                    Debug.Log("CoreState LoadCMS: Parse End Time is: " + DateTime.Now.ToLongTimeString());

                    AnalyticsController.Boot("cms_load_complete");

                    _state++;
                    if (_reloginRequired)
                    {
                        Debug.Log("CoreState ServerRelogin Start Time is: " + DateTime.Now.ToLongTimeString());

                        _reloginRequired = false;
                        AnalyticsController.Boot("server_login_start");
                        GameAPI.Login(NextStep, _lcdUserId, _lcdAccessToken, true, null, true);
                    }
                    else
                    {
                        NextStep();
                    }
                }
            );
            break;

            case State.AdjustSetup:
                if (!_adjustStarted && Config.AdjustEnabled && UnityEngine.Object.FindObjectOfType<Adjust>() != null)
                {
                    Debug.Log("CoreState Adjust Time is: " + DateTime.Now.ToLongTimeString());

                    _adjustStarted = true;

                    string adjustAppToken = string.Empty;
            #if UNITY_ANDROID
                    adjustAppToken = Config.AdjustAndroidAppToken;
            #else
                    adjustAppToken = Config.AdjustIOSAppToken;
            #endif

                    if (!string.IsNullOrEmpty(adjustAppToken))
                    {
                        var adjustConfig = new AdjustConfig(
                            adjustAppToken,
                            Utils.ParseEnum<AdjustEnvironment>(Config.AdjustEnvironment, AdjustEnvironment.Sandbox));
                        adjustConfig.setLogLevel(Utils.ParseEnum<AdjustLogLevel>(Config.AdjustLoggingLevel, AdjustLogLevel.Info));
                        Debug.LogFormat("Starting Adjust SDK. Environment: {0}, Log Level: {1}", adjustConfig.environment, adjustConfig.logLevel);
                        Adjust.start(adjustConfig);
                    }
                }
                _state++;
                NextStep();
                break;

            case State.UserSetup:

                Debug.Log("CoreState GetUser Start Time is: " + DateTime.Now.ToLongTimeString());

                AnalyticsController.Boot("server_login_complete");
                AnalyticsController.Boot("load_user_data_start");

                GameAPI.GetUser(delegate (UserResponse userData)
                {
                    Debug.Log("CoreState GetUser End Time is: " + DateTime.Now.ToLongTimeString());
            
                    User.Instance.Init(userData, delegate ()
                    {
                        AnalyticsController.Boot("load_user_data_complete");

                        _state++;
                        NextStep();
                       
                    });
                }, true);
                break;

            case State.Initialised:
                Debug.Log("CoreState GameInit Time is: " + DateTime.Now.ToLongTimeString());
                AnalyticsController.Track("start", null);
                AnalyticsController.Set();
                _onStartupComplete();
                _onStartupComplete = null;
                _onStartupProgress = null;
                break;

            default:
                Debug.LogError("Unhandled startup state " + _state.ToString());
                break;
        }
    }

     
    #endregion
}
