/*
 * Plays the game from Bootstrap to the Hub scene against a local server started for each test,
 * with PlayerPrefs and the server's new-player JSON edited before login. Each test then checks
 * what the hub builds: button labels, badges, sprites, prompts, tutorial components and the scenes
 * its buttons load. StartHub marks the given tutorials done before running the test's own edit,
 * and it always asks for the real hub to be built. Part and Label find objects by paths of child
 * names, so a missing child throws rather than returning null. Tests that load Hub again look up
 * the new HubScene each time.
 */
using System;
using System.Linq;
using CMS;
using Newtonsoft.Json.Linq;
using Popups;
using TMPro;
using UnityEngine;
using Xunit;
using SceneManager = UnityEngine.SceneManagement.SceneManager;

public class HubTests
{
    /// <summary>
    /// Passing all three ids to StartHub means no hub tutorial starts. The first test shows that a
    /// running tutorial leaves only one button enabled.
    /// </summary>
    private static readonly string[] AllHubTutorials = { "free_gacha", "ship_shopping", "campaign_start" };

    private static HubScene StartHub(StandInServer server, Action<JObject> editPlayer, params string[] tutorialsDone)
    {
        // The PlayerPrefs writes are made inside the edit callback so they land after ToHub has
        // reset the engine with EngineSetup.Fresh. The final true builds the hub into the Hub
        // scene.
        GameStart.ToHub(server, player =>
        {
            foreach (string id in tutorialsDone)
                PlayerPrefs.SetInt("tutorial_completed_" + id, 1);
            if (editPlayer != null)
                editPlayer(player);
        }, true);
        return UnityEngine.Object.FindObjectOfType<HubScene>();
    }

    // A part of the hub by its path of names, as the scene holds it.
    private static GameObject Part(Component hub, string path)
    {
        // Walks down one name at a time from the hub. For example, "Leaderboards/Background" finds
        // the child Leaderboards and then its child Background.
        return path.Split('/').Aggregate(hub.transform, (t, name) => t.FindChild(name)).gameObject;
    }

    private static string Label(Component hub, string button)
    {
        return Part(hub, button + "/Label").GetComponent<TextMeshPro>().text;
    }

    private static string ShownPromptText()
    {
        var prompt = UnityEngine.Object.FindObjectOfType<Prompt>();
        // Returns null when no prompt exists, so a test can compare the text directly against an
        // expected message.
        return prompt == null ? null : prompt.MessageText.text;
    }

    [Fact]
    public void TheHubShowsTheUsersLabelsBadgesAndCurrenciesAndOnlyTheFirstUnfinishedTutorial()
    {
        using (var server = new StandInServer(0, EngineSetup.Root))
        {
            HubScene hub = StartHub(server, null);
            // The second array lists child names and the first lists the labels expected on them,
            // in the same order. The seed player is unranked, so the Leaderboards label ends in
            // "(Unranked)".
            Assert.Equal(new[] { "Campaign", "Recruit", "News", "Crew", "Hangar", "Store", "Leaderboards\n(Unranked)", "Log", "Gifts" },
                new[] { "Campaign", "RecruitCrew", "News", "CrewQuarters", "Hangar", "Store", "Leaderboards", "CaptainsLog", "Gifts" }.Select(b => Label(hub, b)));
            Assert.Equal("league_button_unranked", Part(hub, "Leaderboards/Background").GetComponent<tk2dSprite>().CurrentSpriteName);
            Assert.False(Part(hub, "Leaderboards/LeagueIcon").activeSelf);
            // For the seed player, the log and hangar badges are off while crew quarters and
            // recruit are on, and the crew quarters badge counts 2.
            Assert.Equal(new[] { false, false, true, true }, new[] { "CaptainsLog", "Hangar", "CrewQuarters", "RecruitCrew" }.Select(b => Part(hub, b + "/Badge").activeSelf));
            Assert.Equal("2", Part(hub, "CrewQuarters/Badge/Count").GetComponent<TextMeshPro>().text);
            // The currencies are read from the top bar rather than from the hub: 1200 coins and
            // 150 solars for the seed player.
            Assert.Equal(new[] { "1200", "150" }, new[] { "Coins", "Solars" }.Select(n => TopBar.Instance.transform.FindChild(n).GetComponent<TextMeshPro>().text));
            Assert.Equal("HubAnimation", hub.GetComponent<Animator>().PlayingState);

            // No tutorial is marked done, so only the first one, registration, is attached
            // together with its gacha analytics. The ship purchase and campaign tutorials are
            // absent.
            Assert.NotNull(hub.GetComponent<RegistrationHubTutorial>());
            Assert.NotNull(hub.GetComponent<GachaHubSceneAnalyicsComponent>());
            Assert.Null(hub.GetComponent<ShipPurchaseHubTutorial>());
            Assert.Null(hub.GetComponent<StartCampaignTutorial>());
            // Runs one more frame so that the tutorial has put up its prompt before the text is
            // read.
            EngineHost.RunFrame();
            Assert.Equal("Recruit your first crew member, on the house.", ShownPromptText());
            // While this tutorial runs, RecruitCrew is the only hub button whose tk2dUIItem stays
            // enabled.
            Assert.Equal(new[] { "RecruitCrew" }, hub.GetComponentsInChildren<tk2dUIItem>().Where(b => b.enabled).Select(b => b.name));
        }
    }

    [Fact]
    public void EachButtonLoadsItsSceneLeaderboardsWaitForTheRankAndTheKillSwitchClosesRecruiting()
    {
        using (var server = new StandInServer(0, EngineSetup.Root))
        {
            // All tutorials are done and there are no messages, so no popup sits over the hub
            // while its buttons are clicked.
            HubScene hub = StartHub(server, player => player["Messages"] = new JArray(), AllHubTutorials);
            // Each entry is written as button:scene. Hub is loaded again before every click
            // because each click leaves the Hub scene.
            foreach (var click in new[] { "Campaign:BountySelect", "RecruitCrew:Gacha", "Store:Store", "CrewQuarters:CrewManagement", "Hangar:Hangar", "CaptainsLog:CaptainsLog" })
            {
                string[] buttonAndScene = click.Split(':');
                SceneManager.LoadScene("Hub");
                Part(UnityEngine.Object.FindObjectOfType<HubScene>(), buttonAndScene[0]).GetComponent<tk2dUIItem>().Click();
                Assert.Equal(buttonAndScene[1], SceneManager.GetActiveScene().name);
            }

            // A streak under way continues the campaign.
            User.Instance.CampaignData.IncreaseBountyStreak();
            // With a streak under way, the Campaign button leads to the Campaign scene instead of
            // BountySelect.
            SceneManager.LoadScene("Hub");
            Part(UnityEngine.Object.FindObjectOfType<HubScene>(), "Campaign").GetComponent<tk2dUIItem>().Click();
            Assert.Equal("Campaign", SceneManager.GetActiveScene().name);

            SceneManager.LoadScene("Hub");
            hub = UnityEngine.Object.FindObjectOfType<HubScene>();
            // Below bounty rank 5, the leaderboards button stays in Hub and shows a prompt instead
            // of opening.
            Part(hub, "Leaderboards").GetComponent<tk2dUIItem>().Click();
            Assert.Equal("Hub", SceneManager.GetActiveScene().name);
            Assert.Equal("The leaderboards open at bounty rank 5.", ShownPromptText());
            // The waits of 0.2 seconds let the prompt finish showing before the click and finish
            // closing after it.
            EngineHost.RunFor(0.2f);
            UnityEngine.Object.FindObjectOfType<Prompt>().ConfirmButton.Click();
            EngineHost.RunFor(0.2f);

            // Sets Activated on the content's kill_gacha_complete switch through reflection. The
            // hub reads the switch when the scene is loaded again below.
            typeof(KillSwitch).GetProperty("Activated").SetValue(MainController.Instance.CMSData.KillSwitchData["kill_gacha_complete"], true);
            SceneManager.LoadScene("Hub");
            hub = UnityEngine.Object.FindObjectOfType<HubScene>();
            // With the switch on, the recruit button reads "Not available", and clicking it stays
            // in Hub and shows a notice.
            Assert.Equal("Not available", Label(hub, "RecruitCrew"));
            Part(hub, "RecruitCrew").GetComponent<tk2dUIItem>().Click();
            Assert.Equal("Hub", SceneManager.GetActiveScene().name);
            Assert.Equal("This feature is not available yet.", ShownPromptText());
        }
    }

    [Fact]
    public void DailyStampsComeFirstThenPromptedGiftsAreClaimedAndTheGiftBoxShowsTheRest()
    {
        using (var server = new StandInServer(0, EngineSetup.Root))
        {
            HubScene hub = StartHub(server, null, AllHubTutorials);
            // With the seed's messages, the daily stamps popup comes up first. The gift prompt and
            // the gift box panel stay hidden while it is open.
            var daily = UnityEngine.Object.FindObjectOfType<DailyRewardsPopup>();
            Assert.Equal("Daily Stamps: day 2", daily.transform.FindChild("Text").GetComponent<TextMeshPro>().text);
            Assert.Null(UnityEngine.Object.FindObjectOfType<PromptGiftBox>());
            Assert.False(Part(hub, "GiftBoxPanel").activeSelf);
            // A claim is posted while the stamps popup is still open.
            EngineSetup.RunUntil(() => server.ApiCalls.Contains("POST /messages/claim"));

            // Closing the stamps popup brings up the league promotion gift prompt with its two
            // reward items. The gift box panel then shows, and the user keeps only msg-gift.
            daily.transform.FindChild("CloseButton").GetComponent<tk2dUIItem>().Click();
            var gift = UnityEngine.Object.FindObjectOfType<PromptGiftBox>();
            Assert.Equal("Promoted to the Silver league! Your rewards:", gift.MessageText.text);
            Assert.Equal(new[] { "<color=#00AFFFFF>50</color> Solars", "XP Item" },
                gift.ItemRow.GetComponentsInChildren<MessageItem>().Select(i => i.GetComponentInChildren<TextMeshPro>().text));
            Assert.True(Part(hub, "GiftBoxPanel").activeSelf);
            Assert.Equal(new[] { "msg-gift" }, User.Instance.Messages.Select(m => m.Id));
            // Two claims are posted in all. Half a second of frames then runs before the server is
            // asked for the user again.
            EngineSetup.RunUntil(() => server.ApiCalls.Count(c => c == "POST /messages/claim") == 2);
            EngineHost.RunFor(0.5f);

            // The server kept the claims: the user fetched again holds only the gift.
            BountyStars.Api.State.Users.Responses.UserResponse user = null;
            // The user is fetched again so that the check reads what the server stored.
            MainController.Instance.GameAPI.GetUser(u => user = u, true);
            EngineSetup.RunUntil(() => user != null);
            Assert.Equal(new[] { "msg-gift" }, user.Messages.Select(m => m.Id));
            // Solars rise from the seed's 150 to 200, which matches the 50 in the gift prompt, and
            // coins rise from 1200 to 1300.
            Assert.Equal(new[] { 1300, 200 }, new[] { user.Profile.SoftCurrency, user.Profile.HardCurrency });
        }
    }

    [Fact]
    public void ChoosingAMetagameEventSetsTheSessionAndLoadsItsSystemSelect()
    {
        using (var server = new StandInServer(0, EngineSetup.Root))
        {
            HubScene hub = StartHub(server, null, AllHubTutorials);
            GameObject panel = Part(hub, "MetagameEventSelectPanel");
            // The event panel only fills once its events are loaded, so the test waits until a
            // button exists in it.
            EngineSetup.RunUntil(() => panel.activeSelf && panel.GetComponentInChildren<tk2dUIItem>() != null);
            var eventButton = panel.GetComponentInChildren<tk2dUIItem>();
            Assert.Equal("Sol", eventButton.GetComponentInChildren<TextMeshPro>().text);

            // Clicking the Sol event sets the session's event flag and its event response, and
            // loads MetagameSystemSelect.
            eventButton.Click();
            EngineSetup.RunUntil(() => SceneManager.GetActiveScene().name == "MetagameSystemSelect");
            Assert.True(SessionState.Instance.IsMetagameEvent);
            Assert.Equal("event-sol", SessionState.Instance.MetagameEventResponse.EventId);
        }
    }

    [Fact]
    public void TheNewsFeedOpensOncePerRunWhenTheNewsChanged()
    {
        using (var server = new StandInServer(0, EngineSetup.Root))
        {
            // A stored LastModified older than the server's news date makes the news count as
            // changed. The feed therefore opens, and the stored date moves to the server's date.
            HubScene hub = StartHub(server, player => PlayerPrefs.SetString("LastModified", "Sun, 31 Dec 2023 00:00:00 GMT"));
            GameObject feed = Part(hub, "NewsFeed");
            EngineSetup.RunUntil(() => feed.activeSelf && feed.transform.FindChild("Text").GetComponent<TextMeshPro>().text != null);
            Assert.Equal("Bounty season is open: new hunts every day.", feed.transform.FindChild("Text").GetComponent<TextMeshPro>().text);
            Assert.True(Part(hub, "News/NewBadge").activeSelf);
            Assert.Equal("Mon, 01 Jan 2024 00:00:00 GMT", PlayerPrefs.GetString("LastModified"));

            // After the feed is closed, the server's date moves on and the hub loads again. The
            // new badge shows again, but the feed does not reopen in the same run.
            feed.transform.FindChild("CloseButton").GetComponent<tk2dUIItem>().Click();
            Assert.False(feed.activeSelf);
            server.NewsLastModified = new DateTime(2024, 2, 1, 0, 0, 0, DateTimeKind.Utc);
            SceneManager.LoadScene("Hub");
            hub = UnityEngine.Object.FindObjectOfType<HubScene>();
            EngineSetup.RunUntil(() => Part(hub, "News/NewBadge").activeSelf);
            Assert.False(Part(hub, "NewsFeed").activeSelf);
        }
    }

    [Fact]
    public void RankedLeaguesActiveCampaignsFullItemCountsCompleteQuestsAndFittingSchematicsShow()
    {
        using (var server = new StandInServer(0, EngineSetup.Root))
        {
            // Sets up a gold league at rank 12, an active campaign, nine XP items, a golden
            // schematic, a complete first quest and 99 solars. Only free_gacha is marked done, so
            // the ship purchase tutorial is the one that starts.
            HubScene hub = StartHub(server, player =>
            {
                player["Leaderboard"] = new JObject { { "UserRank", 12 }, { "UserLeague", "gold" } };
                player["Campaign"]["Active"] = true;
                player["Inventory"]["ItemsXpList"] = new JArray(Enumerable.Repeat("xp_small", 9));
                player["Inventory"]["SchematicGoldenList"] = new JArray("golden_engine_01");
                player["Quests"][0]["State"] = "Complete";
                player["Profile"]["HardCurrency"] = 99;
            }, "free_gacha");
            // A ranked player's label shows the league and rank, the button takes the league
            // background, and the league icon is shown.
            Assert.Equal("Leaderboards\n(Gold #12)", Label(hub, "Leaderboards"));
            Assert.Equal("main_menu_league_button", Part(hub, "Leaderboards/Background").GetComponent<tk2dSprite>().CurrentSpriteName);
            Assert.Equal("league_badge_gold", Part(hub, "Leaderboards/LeagueIcon").GetComponent<tk2dSprite>().CurrentSpriteName);
            Assert.Equal("Continue", Label(hub, "Campaign"));
            // Nine XP items give the count "9+" on the crew quarters badge.
            Assert.Equal("9+", Part(hub, "CrewQuarters/Badge/Count").GetComponent<TextMeshPro>().text);
            // The log and hangar badges turn on with the complete quest and the schematic, and the
            // recruit badge turns off.
            Assert.Equal(new[] { true, true, false }, new[] { "CaptainsLog", "Hangar", "RecruitCrew" }.Select(b => Part(hub, b + "/Badge").activeSelf));
            Assert.Equal("Quest complete: First Blood", ShownPromptText());
            // The ship purchase tutorial and the hangar analytics take the place of the
            // registration ones.
            Assert.NotNull(hub.GetComponent<ShipPurchaseHubTutorial>());
            Assert.NotNull(hub.GetComponent<HangarHubSceneAnalyicsComponent>());
            Assert.Null(hub.GetComponent<RegistrationHubTutorial>());
        }
    }

    [Fact]
    public void PromptedMessagesWithoutTheirPromptAreStillClaimedAndStampsOfUnknownBooksAreDropped()
    {
        using (var server = new StandInServer(0, EngineSetup.Root))
        {
            // Four messages: a stamp for a book the content does not hold, a season reward and a
            // starter pack reward, and a message with no reward.
            HubScene hub = StartHub(server, player => player["Messages"] = new JArray(
                new JObject { { "Id", "stamp" }, { "MessageText", "daily_stamp_notification" }, { "MessageTextParameters", new JObject { { "stampBookId", "old_book" } } }, { "SoftCurrency", 5 } },
                new JObject { { "Id", "season" }, { "MessageText", "end_of_season_reward_notification" }, { "SoftCurrency", 10 } },
                new JObject { { "Id", "other" }, { "MessageText", "starter_pack_notification" }, { "HardCurrency", 10 } },
                new JObject { { "Id", "empty" }, { "MessageText", "hello" } }), AllHubTutorials);
            // The stamp names an unknown book, so no stamps popup opens and the season prompt
            // shows first.
            Assert.Null(UnityEngine.Object.FindObjectOfType<DailyRewardsPopup>());
            Assert.Equal("The season is over. Your rewards:", ShownPromptText());
            Assert.Equal(2, PlayerPrefs.GetInt("notification_rewards"));
            // The season and starter pack messages are both claimed and leave the user's list,
            // even though only the season prompt is shown. That leaves the stamp and the empty
            // message, and two claims are posted.
            Assert.Equal(new[] { "stamp", "empty" }, User.Instance.Messages.Select(m => m.Id));
            Assert.True(Part(hub, "GiftBoxPanel").activeSelf);
            EngineSetup.RunUntil(() => server.ApiCalls.Count(c => c == "POST /messages/claim") == 2);
        }
    }

    [Fact]
    public void APromotionToTheLeaderboardsRankOrTheRatingRankPromptsOnce()
    {
        using (var server = new StandInServer(0, EngineSetup.Root))
        {
            // The noted rank is 4 and the player has reached rank 5, so the prompt announces the
            // leaderboards.
            StartHub(server, player =>
            {
                PlayerPrefs.SetInt("noted_bounty_rank", 4);
                player["Profile"]["BountyRank"] = 5;
                player["Messages"] = new JArray();
            }, AllHubTutorials);
            Assert.Equal("Bounty rank 5: the leaderboards are open!", ShownPromptText());
        }

        using (var server = new StandInServer(0, EngineSetup.Root))
        {
            // With a noted rank of 2 and the seed's own rank, the rate prompt appears instead,
            // giving bounty rank as its reason.
            StartHub(server, player =>
            {
                PlayerPrefs.SetInt("noted_bounty_rank", 2);
                player["Messages"] = new JArray();
            }, AllHubTutorials);
            var rate = UnityEngine.Object.FindObjectOfType<PromptRate>();
            Assert.Equal(LocalisedStrings.FindStringForKey("rate_reason_bounty_rank"), rate.ReasonText.text);
            Assert.Equal(LocalisedStrings.FindStringForKey("rate_never"), rate.NeverButton.GetComponentInChildren<TextMeshPro>().text);
            // Never stores NEVER_RATE in UserRatedState. Within 0.3 seconds the prompt is gone,
            // and loading the hub again does not bring it back.
            rate.NeverButton.Click();
            Assert.Equal((int)PopupController.RateState.NEVER_RATE, PlayerPrefs.GetInt("UserRatedState"));
            EngineHost.RunFor(0.3f);
            Assert.Null(UnityEngine.Object.FindObjectOfType<PromptRate>());

            SceneManager.LoadScene("Hub");
            Assert.Null(UnityEngine.Object.FindObjectOfType<PromptRate>());
        }
    }

    [Fact]
    public void TheFirstNewsCheckOnlyNotesTheDateAndLowRanksGetNoFeed()
    {
        using (var server = new StandInServer(0, EngineSetup.Root))
        {
            // The player is at rank 1 with no LastModified stored. The first news check only
            // stores the date and shows no new badge.
            HubScene hub = StartHub(server, player => player["Profile"]["BountyRank"] = 1);
            EngineSetup.RunUntil(() => PlayerPrefs.HasKey("LastModified"));
            Assert.False(Part(hub, "News/NewBadge").activeSelf);

            // A later server date then shows the badge, but at rank 1 the feed neither opens nor
            // counts as shown.
            server.NewsLastModified = new DateTime(2024, 2, 1, 0, 0, 0, DateTimeKind.Utc);
            SceneManager.LoadScene("Hub");
            hub = UnityEngine.Object.FindObjectOfType<HubScene>();
            EngineSetup.RunUntil(() => Part(hub, "News/NewBadge").activeSelf);
            Assert.False(Part(hub, "NewsFeed").activeSelf);
            Assert.False(SessionState.Instance.HasNewsFeedBeenShown);
        }
    }
}
