/*
 * Runs the main hub menu. Awake caches the Animator and runs Init once, which adds at most one
 * tutorial component, routes every hub button to HandleOnClickUIItem, writes localised labels and
 * the league state, and asks the API for metagame events. ParseMessages turns the user's messages
 * into either a daily rewards popup or gift and promotion prompts. Only when no daily rewards
 * popup opens does SetupNewsFeed compare the news URL's Last-Modified header with the value stored
 * in PlayerPrefs, to flag and perhaps open the news feed. Buttons and labels are found by casting
 * ButtonIndex to an array index, and clicks are resolved by parsing the button's GameObject name
 * back into ButtonIndex.
 */
using BountyStars;
using BountyStars.Api;
using BountyStars.Api.Properties;
using BountyStars.Api.State.Events.Responses;
using BountyStars.UserModel;
using CMS;
using Rennelor;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

public class HubScene : MonoBehaviour
{
    /// <summary>
    /// Each value is also an index into _buttons and _buttonLabels, so both Inspector arrays must
    /// follow this order. The member names must equal the buttons' GameObject names, because
    /// HandleOnClickUIItem parses the name with Enum.Parse, which throws when no member matches.
    /// </summary>
    private enum ButtonIndex
    {
        Campaign,
        RecruitCrew,
        News,
        CrewQuarters,
        Hangar,
        Store,
        Leaderboards,
        CaptainsLog,
        StarterPack,
        Gifts
    }

    /// <summary>
    /// Hub buttons in ButtonIndex order; Init subscribes each one to HandleOnClickUIItem.
    /// </summary>
    [SerializeField]
    private tk2dUIItem[] _buttons;


    /// <summary>
    /// Label texts in ButtonIndex order. PopulateButtonLabelsWithLocalisedText writes them, and
    /// Init then overwrites the Leaderboards entry.
    /// </summary>
    [SerializeField]
    private TextMeshPro[] _buttonLabels;

    [SerializeField]
    private GiftBoxPanel _giftBoxPanel;

    [SerializeField]
    private MetagameEventSelectPanel _metagameEventSelectPanel;

    [SerializeField]
    private NewsFeedController _newsFeed;

    [SerializeField]
    private AudioClip _ambientClip;

    [SerializeField]
    private AudioClip _uiSlideInClip;

    [SerializeField]
    private Popups.PromptLeaderboardsLocked PromptLeaderboardsLockedPrefab;

    [SerializeField]
    private Popups.PromptLeaderboardsLocked PromptLeaderboardsUnlockedPrefab;

    [SerializeField]
    private Popups.PromptGiftBox PromptGiftBoxSeasonEndPrefab;

    [SerializeField]
    private Popups.PromptGiftBox PromptGiftBoxPromotionPrefab;

    [SerializeField]
    private tk2dSprite _iconLeague;

    [SerializeField]
    private tk2dSprite _buttonLeagueBG;

    [SerializeField]
    private tk2dSprite BadgeLog;

    [SerializeField]
    private tk2dSprite BadgeUpgradeShip;

    [SerializeField]
    private tk2dSprite BadgeTrainCrew;

    [SerializeField]
    private tk2dSprite BadgeGacha;

    [SerializeField]
    private TextMeshPro LabelTrainCrewItems;

    [SerializeField]
    private StarterPackPanel _starterPackPanel;

    [SerializeField]
    private AsyncTexture _starterPackIcon;

    [SerializeField]
    private GameObject _starterPackCover;

    /// <summary>
    /// Written by HaveIGotNewsForYou while SetupNewsFeed waits on it. It is reset to false before
    /// each check, so a response without the header counts as no news.
    /// </summary>
    private bool _hasNews;

    private Animator controlPanelAnimator;

    private void Awake()
    {
        controlPanelAnimator = GetComponent<Animator>();
        Init();
    }

    private void Init()
    {
        // Cleared here so that entering the hub ends any metagame event session;
        // OnMetagameSelected sets it back to true.
        SessionState.Instance.IsMetagameEvent = false;

        _giftBoxPanel.Show(false);

        // The else-if chain checks the tutorials in order, so only the first uncompleted one of
        // free_gacha, ship_shopping and campaign_start gets its tutorial and analytics components.
        // Once all three are completed, none are added.
        if (!TutorialController.IsTutorialCompleted("free_gacha"))
        {
            gameObject.AddComponent<RegistrationHubTutorial>();
            gameObject.AddComponent<GachaHubSceneAnalyicsComponent>();
        }
        else if (!TutorialController.IsTutorialCompleted("ship_shopping"))
        {
            gameObject.AddComponent<ShipPurchaseHubTutorial>();
            gameObject.AddComponent<HangarHubSceneAnalyicsComponent>();

        }
        else if (!TutorialController.IsTutorialCompleted("campaign_start"))
        {
            gameObject.AddComponent<StartCampaignTutorial>();
            gameObject.AddComponent<StartCampaignHubSceneAnalyicsComponent>();
        }

        MusicPlayer.Instance.PlayMusic(MusicPlayer.MusicType.MenuMusic);
        AudioLib.Instance.PlayAmbientSFX(_ambientClip, 0.15f);

        AudioLib.Instance.PlayOneShotSFX(_uiSlideInClip);

        for (int i = 0; i < _buttons.Length; i++)
        {
            _buttons[i].OnClickUIItem += HandleOnClickUIItem;
        }

        // With the gacha kill switch on, the RecruitCrew button loses the handler added just above
        // and shows the unavailable popup instead. This must come after the subscription loop;
        // otherwise the removal would find nothing, and the button would end up with both
        // handlers.
        if (MainController.Instance.CMSData.KillSwitchData["kill_gacha_complete"].Activated)
        {
            _buttons[(int)ButtonIndex.RecruitCrew].OnClickUIItem -= HandleOnClickUIItem;
            _buttons[(int)ButtonIndex.RecruitCrew].OnClick += ShowUnavailablePopup;
        }

        PopulateButtonLabelsWithLocalisedText();

        controlPanelAnimator.Play("HubAnimation");

        // Stays hidden until InitMetagameEvents receives a non-empty list, and the request is only
        // sent at or above the CMS level threshold.
        _metagameEventSelectPanel.gameObject.SetActive(false);

        if (User.Instance.Profile.GetBountyRankLevel() >= MainController.Instance.CMSData.MetagameEventSettings.LevelThreshold)
        {
            MainController.Instance.GameAPI.GetMetagameEvents(InitMetagameEvents, null);
        }

        _newsFeed.gameObject.SetActive(false);

        // A missing league means the player is unranked, so the league icon is hidden and the
        // unranked background is used.
        if (User.Instance.LeaderboardsData.League == null)
        {
            _iconLeague.gameObject.SetActive(false);
            _buttonLeagueBG.SetSprite("league_button_unranked");
            // This text is set after PopulateButtonLabelsWithLocalisedText, so the rank suffix
            // replaces the plain label written there.
            _buttonLabels[(int)ButtonIndex.Leaderboards].text = CMS.LocalisedStringsUtils.FindStringForKey("hub_button_label_leaderboards") + "\n(" + CMS.LocalisedStringsUtils.FindStringForKey("leaderboards_unranked") + ")";
        }
        else
        {
            _iconLeague.gameObject.SetActive(true);
            _buttonLeagueBG.SetSprite("main_menu_league_button");
            _iconLeague.SetSprite(User.Instance.LeaderboardsData.League.IconBadge);
            _buttonLabels[(int)ButtonIndex.Leaderboards].text = CMS.LocalisedStringsUtils.FindStringForKey("hub_button_label_leaderboards") + "\n(" + User.Instance.LeaderboardsData.GetRankLabel() + ")";
        }

        // ParseMessages returns true only when it opens the daily rewards popup, and in that case
        // the news feed check is skipped for this visit.
        bool dailyRewardsShown = ParseMessages();

        if (!dailyRewardsShown)
        {
            StartCoroutine(SetupNewsFeed());
        }

        UpdateValues();
        QuestController.ShowCompletionAlertWhenAvailable();
    }


    /// <summary>
    /// Splits User.Instance.Messages into daily stamp rewards and everything else, and handles
    /// stamp rewards first. If any are valid, it opens one DailyRewardsPopup and returns true,
    /// leaving gifts, promotion and rate prompts to the call made by the popup's close callback.
    /// Otherwise it queues gift prompts, updates the gift box, checks promotion unlocks and returns
    /// false.
    /// </summary>
    public bool ParseMessages()
    {
        // Until campaign_start is completed, messages are left untouched, which keeps popups away
        // from the opening tutorials.
        if (!TutorialController.IsTutorialCompleted("campaign_start"))
        {
            return false;
        }



        List<Message> rewardMessages = new List<Message>();
        List<Message> giftMessages = new List<Message>();

        foreach (Message m in User.Instance.Messages)
        {
            if (m.IsDailyStampNotification)
            {
                // A stamp notification counts only when its stampBookId is in both the user's
                // stamp books and the CMS stamp book data. A notification failing either check
                // goes into neither list, so it is ignored on this pass.
                string stampBookId = m.MessageTextParameters["stampBookId"];
                if (User.Instance.StampBooks.ContainsKey(stampBookId) && MainController.Instance.CMSData.StampBooksData.ContainsKey(stampBookId))
                {
                    rewardMessages.Add(m);
                }
            }
            else
            {
                giftMessages.Add(m);
            }
        }

        if (rewardMessages.Count > 0)
        {

            // The back button's earlier state is saved so that the close callback restores it,
            // rather than always re-enabling the button.
            bool backButtonWasEnabled = false;
            if (TopBar.Instance)
            {
                backButtonWasEnabled = TopBar.Instance.BackButton.enabled;
                TopBar.Instance.SetBackButtonEnabled(false);
            }

            GameObject popupObject = Instantiate(Resources.Load("DailyRewardsPopup") as GameObject);
            popupObject.GetComponent<DailyRewardsPopup>().Init(User.Instance.StampBooks.Values.ToList(), rewardMessages, () =>
            {
                if (TopBar.Instance)
                {
                    TopBar.Instance.SetBackButtonEnabled(backButtonWasEnabled);
                }
                // Calling ParseMessages again after the popup closes is how gifts, promotion and
                // rate prompts get handled after daily rewards. Its return value is discarded, so
                // the news feed is not set up from here.
                ParseMessages();
            });

            return true;
        }

        // Counts every non-stamp message that has rewards, including those claimed and removed
        // below, so the gift box still shows when all of them needed prompts. The loop walks the
        // separate giftMessages list, so RemoveMessage can change the user's messages without
        // touching the list being walked.
        int numGiftMessages = 0;
        foreach (Message m in giftMessages)
        {
            if (m.IsDailyStampNotification)
            {
                continue;
            }

            if (!m.HasRewards)
            {
                continue;
            }

            numGiftMessages++;

            // Messages that need a prompt are claimed and removed at once. Only the promotion and
            // end-of-season texts queue a prompt; a message with any other text is claimed with no
            // prompt shown.
            if (m.RequiresPrompt)
            {
                if (m.MessageText == "leaderboard_promotion_reward_notification")
                {
                    Popups.PromptGiftBox prompt = Instantiate(PromptGiftBoxPromotionPrefab);
                    prompt.Init(m);
                    MainController.Instance.PopupController.QueueCreatedPrompt(prompt);
                }
                else if (m.MessageText == "end_of_season_reward_notification")
                {
                    Popups.PromptGiftBox prompt = Instantiate(PromptGiftBoxSeasonEndPrefab);
                    prompt.Init(m);
                    MainController.Instance.PopupController.QueueCreatedPrompt(prompt);

                    // The end-of-season case also raises the "rewards" event notification.
                    MainController.Instance.PopupController.PrepareNotificationForEvent("rewards");
                    MainController.Instance.PopupController.ShowNotificationForEvent("rewards");
                }
                MainController.Instance.GameAPI.ClaimMessage(m.Id);
                User.Instance.RemoveMessage(m);
            }
        }

        _giftBoxPanel.Show(numGiftMessages > 0);

        bool showRateAppPrompt = false;
        if (User.Instance.Profile.IsRecentPromotion())
        {
            // check for unlocking leagues
            if (User.Instance.Profile.GetBountyRankLevel() == MainController.Instance.CMSData.LeaderboardsSettings.MinimumBountyRank
                && User.Instance.LeaderboardsData.League == null)
            {
                // Leagues unlock only on the promotion that lands exactly on the CMS minimum
                // bounty rank, and only for a player without a league. For example, with a minimum
                // of 5, a promotion to rank 5 queues this prompt and a promotion to rank 6 does
                // not.
                Popups.PromptLeaderboardsLocked prompt = Instantiate(PromptLeaderboardsUnlockedPrefab);
                prompt.Init();
                MainController.Instance.PopupController.QueueCreatedPrompt(prompt);
            }
            // check for rate my app
            if (User.Instance.Profile.GetBountyRankLevel() == MainController.Instance.CMSData.RateMyAppSettings.BountyRankToReach
             && MainController.Instance.PopupController.GetCanUserRate())
            {
                // The rate prompt likewise needs exactly the rank in RateMyAppSettings, plus
                // GetCanUserRate returning true.
                showRateAppPrompt = true;
            }
        }
        if (showRateAppPrompt)
        {
            GameObject rateObject = Instantiate(Resources.Load("Popups/PromptRateThisApp") as GameObject);

            Popups.PromptRate rate = rateObject.GetComponent<Popups.PromptRate>();
            rate.Init(LocalisedStringsUtils.FindStringForKey("rate_reason_bounty_rank"),
                LocalisedStringsUtils.FindStringForKey("rate_confirm"),
                delegate
                {
                },
                LocalisedStringsUtils.FindStringForKey("rate_cancel"),
                delegate
                {
                },
                LocalisedStringsUtils.FindStringForKey("rate_never"),
                delegate
                {
                },
                LocalisedStringsUtils.FindStringForKey("rate_close"),
                delegate
                {
                });
            MainController.Instance.PopupController.ShowCreatedPromptRate(rate);
        }

        // Raised on every path that gets this far, after the gift and promotion prompts have been
        // queued.
        MainController.Instance.PopupController.ShowNotificationForEvent("metagame_event");

        return false;
    }

    /// <summary>
    /// Hides both the starter pack cover and the StarterPack hub button.
    /// </summary>
    public void InitStarterPackPanel()
    {
        _starterPackCover.SetActive(false);
        _buttons[(int)ButtonIndex.StarterPack].gameObject.SetActive(false);
    }

    /// <summary>
    /// Refreshes the top bar, the four badges and the crew item counter from User.Instance; Init
    /// calls it once at the end. The gacha badge shows once solars reach the CMS HubHcAlert amount.
    /// </summary>
    public void UpdateValues()
    {
        TopBar.Instance.UpdateValues();

        BadgeLog.gameObject.SetActive(User.Instance.GetCurrentQuest().ProgressState == UserQuest.State.Complete);

        BadgeUpgradeShip.gameObject.SetActive(User.Instance.AreShipUpgradesAvailable());
        BadgeTrainCrew.gameObject.SetActive(User.Instance.Inventory.XpItems.Count > 0);
        BadgeGacha.gameObject.SetActive(User.Instance.Profile.GetSolars() >= MainController.Instance.CMSData.GachaSettings.HubHcAlert);

        LabelTrainCrewItems.text = User.Instance.Inventory.XpItems.Count.ToString();

        // Counts of 9 or more read "9+": 12 items shows "9+", 9 also shows "9+", and 8 shows "8".
        if (User.Instance.Inventory.XpItems.Count >= 9)
        {
            LabelTrainCrewItems.text = "9+";
        }
    }

    /// <summary>
    /// Waits for HaveIGotNewsForYou to finish before reading _hasNews. It always passes the result
    /// to the feed, but opens the feed automatically only once per session, only when there is
    /// news, and only at or above NewsFeedAppearanceLevel.
    /// </summary>
    private IEnumerator SetupNewsFeed()
    {
        _hasNews = false;
        yield return StartCoroutine(HaveIGotNewsForYou());
        _newsFeed.IsNewNews = _hasNews;


        if (!SessionState.Instance.HasNewsFeedBeenShown && _hasNews && User.Instance.Profile.GetBountyRankLevel() >= MainController.Instance.CMSData.NewsFeedSettings.NewsFeedAppearanceLevel)
        {
            ShowNewsFeed();
        }
    }

    /// <summary>
    /// While the news feed is showing, pausing deactivates it and resuming reactivates it; when it
    /// is not showing, pausing changes nothing.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        if (!_newsFeed.isShowingNews)
        {
            return;
        }

        if (pauseStatus)
        {
            _newsFeed.SetNewsFeedActive(false);
        }
        else
        {
            _newsFeed.SetNewsFeedActive(true);
        }
    }

    /// <summary>
    /// Used by both the automatic open and the News button. The feed's own Init runs only the first
    /// time, guarded by IsInitilaised.
    /// </summary>
    private void ShowNewsFeed()
    {
        SessionState.Instance.HasNewsFeedBeenShown = true;
        _newsFeed.SetNewsFeedActive(true);
        _newsFeed.isShowingNews = true;

        if (!_newsFeed.IsInitilaised)
        {
            _newsFeed.Init();
        }
    }

    private void ShowStarterPackPanel()
    {
        _starterPackPanel.gameObject.SetActive(true);
    }

    /// <summary>
    /// Fetches the news URL and compares its Last-Modified header with the value saved in
    /// PlayerPrefs. For example, if "A" is saved and the server sends "B", _hasNews becomes true
    /// and "B" is saved, so the next check reports no news unless the header changes again. Without
    /// the header, nothing is saved and _hasNews keeps the false set by SetupNewsFeed.
    /// </summary>
    private IEnumerator HaveIGotNewsForYou()
    {
        WWW www = new WWW(MainController.Instance.CMSData.NewsFeedSettings.Url);
        yield return www;

        if (www.responseHeaders.Count > 0 && www.responseHeaders.ContainsKey("LAST-MODIFIED"))
        {
            if (PlayerPrefs.HasKey("LastModified"))
            //the last modified date exists
            {
                _hasNews = PlayerPrefs.GetString("LastModified") != www.responseHeaders["LAST-MODIFIED"].ToString();
            }
            else
            //looks like this is the first time time this has been run
            {
                // With no saved value, the header is stored without reporting news, so only later
                // changes count as news.
                _hasNews = false;
            }

            PlayerPrefs.SetString("LastModified", www.responseHeaders["LAST-MODIFIED"].ToString());
            Debug.Log("last modified: " + www.responseHeaders["LAST-MODIFIED"]);
        }
        www.Dispose();
    }

    /// <summary>
    /// Takes the place of the RecruitCrew click handler while the gacha kill switch is on.
    /// </summary>
    void ShowUnavailablePopup()
    {
        AudioLib.Instance.PlayOneShotSFX(GlobalAudio.Instance.Click);

        string msg = LocalisedStringsUtils.FindStringForKey("feature_unavailable");
        string btn = LocalisedStringsUtils.FindStringForKey("label_exit");

        MainController.Instance.PopupController.ShowPrompt(msg, btn);
    }

    /// <summary>
    /// The Campaign label depends on whether GetCampaignData returns data. With the kill switch on,
    /// the RecruitCrew label and the button's child named "Background" are greyed. StarterPack gets
    /// no label here, and Init overwrites the Leaderboards text afterwards.
    /// </summary>
    void PopulateButtonLabelsWithLocalisedText()
    {
        var currentCampaign = User.Instance.GetCampaignData();
        bool continueCampaignAvailable = currentCampaign != null;

        if (continueCampaignAvailable)
        {
            _buttonLabels[(int)ButtonIndex.Campaign].text = LocalisedStringsUtils.FindStringForKey("hub_button_label_campaign_continue");
        }
        else
        {
            _buttonLabels[(int)ButtonIndex.Campaign].text = LocalisedStringsUtils.FindStringForKey("hub_button_label_campaign_new");
        }

        if (MainController.Instance.CMSData.KillSwitchData["kill_gacha_complete"].Activated)
        {
            _buttonLabels[(int)ButtonIndex.RecruitCrew].text = LocalisedStringsUtils.FindStringForKey("label_not_available");
            _buttonLabels[(int)ButtonIndex.RecruitCrew].color = new Color(0.7f, 0.7f, 0.7f, 1.0f);

            Transform background = _buttons[(int)ButtonIndex.RecruitCrew].transform.FindChild("Background");

            background.gameObject.GetComponent<tk2dSprite>().color = new Color(0.3f, 0.3f, 0.3f, 1.0f);
        }
        else
        {
            _buttonLabels[(int)ButtonIndex.RecruitCrew].text = LocalisedStringsUtils.FindStringForKey("hub_button_label_recruit_crew");
        }
        _buttonLabels[(int)ButtonIndex.News].text = LocalisedStringsUtils.FindStringForKey("hub_button_label_news");
        _buttonLabels[(int)ButtonIndex.CrewQuarters].text = LocalisedStringsUtils.FindStringForKey("hub_button_label_crew_quarters");
        _buttonLabels[(int)ButtonIndex.Hangar].text = LocalisedStringsUtils.FindStringForKey("hub_button_label_hangar");
        _buttonLabels[(int)ButtonIndex.Store].text = LocalisedStringsUtils.FindStringForKey("hub_button_label_store");
        _buttonLabels[(int)ButtonIndex.Leaderboards].text = LocalisedStringsUtils.FindStringForKey("hub_button_label_leaderboards");
        _buttonLabels[(int)ButtonIndex.CaptainsLog].text = LocalisedStringsUtils.FindStringForKey("hub_button_label_log");
        _buttonLabels[(int)ButtonIndex.Gifts].text = LocalisedStringsUtils.FindStringForKey("hub_button_label_gifts");
    }

    /// <summary>
    /// Callback from GetMetagameEvents that may arrive after the hub is destroyed. The this and
    /// gameObject checks use Unity's destroyed-object null test, so a late reply does nothing. An
    /// empty list also leaves the panel hidden.
    /// </summary>
    private void InitMetagameEvents(List<UserEventResponse> metagameEvents)
    {
        if (metagameEvents.Count > 0 && this != null && gameObject != null)
        {
            _metagameEventSelectPanel.gameObject.SetActive(true);
            StartCoroutine(_metagameEventSelectPanel.Init(metagameEvents, OnMetagameSelected));
        }
    }

    /// <summary>
    /// The chosen event is stored in session state before the scene load, so the next scene can
    /// read it.
    /// </summary>
    private void OnMetagameSelected(UserEventResponse metagameEvent)
    {
        SessionState.Instance.MetagameEventResponse = metagameEvent;
        SessionState.Instance.IsMetagameEvent = true;

        SceneManager.LoadScene(SceneManager.SceneName.MetagameSystemSelect, SceneManager.SceneName.Bootstrap);
    }

    /// <summary>
    /// A single handler serves all buttons: it plays the click sound, then picks the action from
    /// the button's name.
    /// </summary>
    private void HandleOnClickUIItem(tk2dUIItem button)
    {
        AudioLib.Instance.PlayOneShotSFX(GlobalAudio.Instance.Click);

        ButtonIndex buttonIndex = (ButtonIndex)Enum.Parse(typeof(ButtonIndex), button.name);

        switch (buttonIndex)
        {
            case ButtonIndex.Campaign:
                SessionState.Instance.IsMetagameEvent = false;
                // BountySelect opens only when campaign data exists with a bounty rank streak of
                // zero and no active mission; in every other case the Campaign scene loads.
                if (User.Instance.CampaignData != null && User.Instance.CampaignData.GetBountyRankStreak() == 0 && !User.Instance.MissionData.IsActive)
                {
                    SceneManager.LoadScene(SceneManager.SceneName.BountySelect, SceneManager.SceneName.Bootstrap);
                }
                else
                {
                    SceneManager.LoadScene(SceneManager.SceneName.Campaign, SceneManager.SceneName.Bootstrap);
                }
                break;
            case ButtonIndex.RecruitCrew:
                SceneManager.LoadScene(SceneManager.SceneName.Gacha, SceneManager.SceneName.Bootstrap);
                break;
            case ButtonIndex.News:
                ShowNewsFeed();
                break;
            case ButtonIndex.Store:
                SceneManager.LoadScene(SceneManager.SceneName.Store, SceneManager.SceneName.Bootstrap);
                break;
            case ButtonIndex.CrewQuarters:
                SceneManager.LoadScene(SceneManager.SceneName.CrewManagement, SceneManager.SceneName.Bootstrap);
                break;
            case ButtonIndex.Hangar:
                SceneManager.LoadScene(SceneManager.SceneName.Hangar, SceneManager.SceneName.Bootstrap);
                break;
            case ButtonIndex.CaptainsLog:
                SceneManager.LoadScene(SceneManager.SceneName.CaptainsLog, SceneManager.SceneName.Bootstrap);
                break;
            case ButtonIndex.Leaderboards:
                // Below the minimum bounty rank, a locked prompt is queued instead of loading the
                // leaderboards.
                if (User.Instance.Profile.GetBountyRankLevel() < MainController.Instance.CMSData.LeaderboardsSettings.MinimumBountyRank)
                {
                    Popups.PromptLeaderboardsLocked prompt = Instantiate(PromptLeaderboardsLockedPrefab);
                    prompt.Init();
                    MainController.Instance.PopupController.QueueCreatedPrompt(prompt);
                }
                else
                {
                    SceneManager.LoadScene(SceneManager.SceneName.Leaderboards, SceneManager.SceneName.Bootstrap);
                }
                break;
            case ButtonIndex.StarterPack:
                break;
        }
    }

    /// <summary>
    /// These getters return hub buttons by ButtonIndex so that tutorial components can target them.
    /// </summary>
    public GameObject Tutorial_GetGachaButton()
    {
        return _buttons[(int)ButtonIndex.RecruitCrew].gameObject;
    }

    public GameObject Tutorial_GetShipsButton()
    {
        return _buttons[(int)ButtonIndex.Hangar].gameObject;
    }

    public GameObject Tutorial_GetCampaignButton()
    {
        return _buttons[(int)ButtonIndex.Campaign].gameObject;
    }
}
