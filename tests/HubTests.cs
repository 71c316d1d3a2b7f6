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
    private static readonly string[] AllHubTutorials = { "free_gacha", "ship_shopping", "campaign_start" };

    private static HubScene StartHub(StandInServer server, Action<JObject> editPlayer, params string[] tutorialsDone)
    {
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
        return path.Split('/').Aggregate(hub.transform, (t, name) => t.FindChild(name)).gameObject;
    }

    private static string Label(Component hub, string button)
    {
        return Part(hub, button + "/Label").GetComponent<TextMeshPro>().text;
    }

    private static string ShownPromptText()
    {
        var prompt = UnityEngine.Object.FindObjectOfType<Prompt>();
        return prompt == null ? null : prompt.MessageText.text;
    }

    [Fact]
    public void TheHubShowsTheUsersLabelsBadgesAndCurrenciesAndOnlyTheFirstUnfinishedTutorial()
    {
        using (var server = new StandInServer(0, EngineSetup.Root))
        {
            HubScene hub = StartHub(server, null);
            Assert.Equal(new[] { "Campaign", "Recruit", "News", "Crew", "Hangar", "Store", "Leaderboards\n(Unranked)", "Log", "Gifts" },
                new[] { "Campaign", "RecruitCrew", "News", "CrewQuarters", "Hangar", "Store", "Leaderboards", "CaptainsLog", "Gifts" }.Select(b => Label(hub, b)));
            Assert.Equal("league_button_unranked", Part(hub, "Leaderboards/Background").GetComponent<tk2dSprite>().CurrentSpriteName);
            Assert.False(Part(hub, "Leaderboards/LeagueIcon").activeSelf);
            Assert.Equal(new[] { false, false, true, true }, new[] { "CaptainsLog", "Hangar", "CrewQuarters", "RecruitCrew" }.Select(b => Part(hub, b + "/Badge").activeSelf));
            Assert.Equal("2", Part(hub, "CrewQuarters/Badge/Count").GetComponent<TextMeshPro>().text);
            Assert.Equal(new[] { "1200", "150" }, new[] { "Coins", "Solars" }.Select(n => TopBar.Instance.transform.FindChild(n).GetComponent<TextMeshPro>().text));
            Assert.Equal("HubAnimation", hub.GetComponent<Animator>().PlayingState);

            Assert.NotNull(hub.GetComponent<RegistrationHubTutorial>());
            Assert.NotNull(hub.GetComponent<GachaHubSceneAnalyicsComponent>());
            Assert.Null(hub.GetComponent<ShipPurchaseHubTutorial>());
            Assert.Null(hub.GetComponent<StartCampaignTutorial>());
            EngineHost.RunFrame();
            Assert.Equal("Recruit your first crew member, on the house.", ShownPromptText());
            Assert.Equal(new[] { "RecruitCrew" }, hub.GetComponentsInChildren<tk2dUIItem>().Where(b => b.enabled).Select(b => b.name));
        }
    }

    [Fact]
    public void EachButtonLoadsItsSceneLeaderboardsWaitForTheRankAndTheKillSwitchClosesRecruiting()
    {
        using (var server = new StandInServer(0, EngineSetup.Root))
        {
            HubScene hub = StartHub(server, player => player["Messages"] = new JArray(), AllHubTutorials);
            foreach (var click in new[] { "Campaign:BountySelect", "RecruitCrew:Gacha", "Store:Store", "CrewQuarters:CrewManagement", "Hangar:Hangar", "CaptainsLog:CaptainsLog" })
            {
                string[] buttonAndScene = click.Split(':');
                SceneManager.LoadScene("Hub");
                Part(UnityEngine.Object.FindObjectOfType<HubScene>(), buttonAndScene[0]).GetComponent<tk2dUIItem>().Click();
                Assert.Equal(buttonAndScene[1], SceneManager.GetActiveScene().name);
            }

            // A streak under way continues the campaign.
            User.Instance.CampaignData.IncreaseBountyStreak();
            SceneManager.LoadScene("Hub");
            Part(UnityEngine.Object.FindObjectOfType<HubScene>(), "Campaign").GetComponent<tk2dUIItem>().Click();
            Assert.Equal("Campaign", SceneManager.GetActiveScene().name);

            SceneManager.LoadScene("Hub");
            hub = UnityEngine.Object.FindObjectOfType<HubScene>();
            Part(hub, "Leaderboards").GetComponent<tk2dUIItem>().Click();
            Assert.Equal("Hub", SceneManager.GetActiveScene().name);
            Assert.Equal("The leaderboards open at bounty rank 5.", ShownPromptText());
            EngineHost.RunFor(0.2f);
            UnityEngine.Object.FindObjectOfType<Prompt>().ConfirmButton.Click();
            EngineHost.RunFor(0.2f);

            typeof(KillSwitch).GetProperty("Activated").SetValue(MainController.Instance.CMSData.KillSwitchData["kill_gacha_complete"], true);
            SceneManager.LoadScene("Hub");
            hub = UnityEngine.Object.FindObjectOfType<HubScene>();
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
            var daily = UnityEngine.Object.FindObjectOfType<DailyRewardsPopup>();
            Assert.Equal("Daily Stamps: day 2", daily.transform.FindChild("Text").GetComponent<TextMeshPro>().text);
            Assert.Null(UnityEngine.Object.FindObjectOfType<PromptGiftBox>());
            Assert.False(Part(hub, "GiftBoxPanel").activeSelf);
            EngineSetup.RunUntil(() => server.ApiCalls.Contains("POST /messages/claim"));

            daily.transform.FindChild("CloseButton").GetComponent<tk2dUIItem>().Click();
            var gift = UnityEngine.Object.FindObjectOfType<PromptGiftBox>();
            Assert.Equal("Promoted to the Silver league! Your rewards:", gift.MessageText.text);
            Assert.Equal(new[] { "<color=#00AFFFFF>50</color> Solars", "XP Item" },
                gift.ItemRow.GetComponentsInChildren<MessageItem>().Select(i => i.GetComponentInChildren<TextMeshPro>().text));
            Assert.True(Part(hub, "GiftBoxPanel").activeSelf);
            Assert.Equal(new[] { "msg-gift" }, User.Instance.Messages.Select(m => m.Id));
            EngineSetup.RunUntil(() => server.ApiCalls.Count(c => c == "POST /messages/claim") == 2);
            EngineHost.RunFor(0.5f);

            // The server kept the claims: the user fetched again holds only the gift.
            BountyStars.Api.State.Users.Responses.UserResponse user = null;
            MainController.Instance.GameAPI.GetUser(u => user = u, true);
            EngineSetup.RunUntil(() => user != null);
            Assert.Equal(new[] { "msg-gift" }, user.Messages.Select(m => m.Id));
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
            EngineSetup.RunUntil(() => panel.activeSelf && panel.GetComponentInChildren<tk2dUIItem>() != null);
            var eventButton = panel.GetComponentInChildren<tk2dUIItem>();
            Assert.Equal("Sol", eventButton.GetComponentInChildren<TextMeshPro>().text);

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
            HubScene hub = StartHub(server, player => PlayerPrefs.SetString("LastModified", "Sun, 31 Dec 2023 00:00:00 GMT"));
            GameObject feed = Part(hub, "NewsFeed");
            EngineSetup.RunUntil(() => feed.activeSelf && feed.transform.FindChild("Text").GetComponent<TextMeshPro>().text != null);
            Assert.Equal("Bounty season is open: new hunts every day.", feed.transform.FindChild("Text").GetComponent<TextMeshPro>().text);
            Assert.True(Part(hub, "News/NewBadge").activeSelf);
            Assert.Equal("Mon, 01 Jan 2024 00:00:00 GMT", PlayerPrefs.GetString("LastModified"));

            feed.transform.FindChild("CloseButton").GetComponent<tk2dUIItem>().Click();
            Assert.False(feed.activeSelf);
            server.NewsLastModified = new DateTime(2024, 2, 1, 0, 0, 0, DateTimeKind.Utc);
            SceneManager.LoadScene("Hub");
            hub = UnityEngine.Object.FindObjectOfType<HubScene>();
            EngineSetup.RunUntil(() => Part(hub, "News/NewBadge").activeSelf);
            Assert.False(Part(hub, "NewsFeed").activeSelf);
        }
    }
}
