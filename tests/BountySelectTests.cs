using System;
using System.Collections.Generic;
using System.Linq;
using BountySelect;
using CaptainSelect;
using TMPro;
using UI;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using SceneManager = UnityEngine.SceneManagement.SceneManager;

public class BountySelectTests
{
    // The first two hub tutorials are done, so the hub leads on to the campaign (campaign_start).
    private static readonly string[] BeforeTheCampaign = { "free_gacha", "ship_shopping" };

    // The started game in the hub with the tutorials done, then the hub's Campaign button.
    private static BountySelectPanelHolder FromHubToBountySelect(StandInServer server, params string[] tutorialsDone)
    {
        // Each finished tutorial is written as a PlayerPrefs entry named tutorial_completed_ plus
        // its id, set to 1, inside the callback ToHub takes.
        GameStart.ToHub(server, player =>
        {
            foreach (string id in tutorialsDone)
                PlayerPrefs.SetInt("tutorial_completed_" + id, 1);
        }, true);
        // The scene builder has to be registered before the click, since the click is expected to
        // make BountySelect the active scene at once.
        EngineHost.RegisterScene("BountySelect", EngineData.BuildBountySelect);
        Object.FindObjectOfType<HubScene>().transform.FindChild("Campaign").GetComponent<tk2dUIItem>().Click();
        Assert.Equal("BountySelect", SceneManager.GetActiveScene().name);
        // The holder is looked up only after a frame has run on the loaded scene.
        EngineHost.RunFrame();
        return Object.FindObjectOfType<BountySelectPanelHolder>();
    }

    private static string Text(Component holder, string path)
    {
        // Each slash-separated name is looked up as a child of the previous transform, starting at
        // the component's own, so "StartButton/Label" is the Label child of StartButton.
        return path.Split('/').Aggregate(holder.transform, (t, name) => t.FindChild(name)).GetComponent<TextMeshPro>().text;
    }

    private static bool Active(Component holder, string path)
    {
        return path.Split('/').Aggregate(holder.transform, (t, name) => t.FindChild(name)).gameObject.activeSelf;
    }

    private static List<string> OnboardingSteps(StandInServer server)
    {
        // The steps keep the order the server recorded them in, so tests can compare sequences and
        // count repeats.
        return server.AnalyticsReceived.Where(e => (string)e.Value["event"] == "progress" && (string)e.Value["properties"]["type"] == "onboarding")
            .Select(e => (string)e.Value["properties"]["id"]).ToList();
    }

    [Fact]
    public void ChoosingABountyHighlightsOnlyItShowsItsSectorJumpsAndCreditsAndGoConfirmsItOnce()
    {
        using (var server = new StandInServer(0, EngineSetup.Root))
        {
            BountySelectPanelHolder holder = FromHubToBountySelect(server, BeforeTheCampaign);
            BountySelectPanel[] panels = holder.Panels;
            // There are two panels, placed symmetrically at x -7.25 and 7.25 under the Panels
            // child.
            Assert.Equal(new[] { -7.25f, 7.25f }, panels.Select(p => p.transform.localPosition.x));
            Assert.All(panels, p => Assert.Same(holder.transform.FindChild("Panels"), p.transform.parent));
            Assert.Equal(new[] { "Select a Bounty", "Sol - Rank 1", "Bounties claimed", "0", "Go" },
                new[] { "Title", "SystemBox/SystemName", "BountiesClaimedBox/Label", "BountiesClaimedBox/Count", "StartButton/Label" }.Select(t => Text(holder, t)));
            BountyProfile chosen = panels[1].BountyProfile;
            Assert.Equal(new[] { "Outer Rim", "Wanted", chosen.GetDisplayName("\n", "\n", "#FFFFFF"), chosen.Crime.CrimeName, "Reward", "250" },
                new[] { "Sector", "WantedTitle", "BountyName", "Crime", "RewardTitle", "Reward" }.Select(t => Text(panels[1], t)));
            // 0x3F, 0xA9, 0xF5 over 255 is the same colour that appears as #3FA9F5 in the sector
            // text checked after the choice.
            Assert.Equal(new Color(0x3F / 255f, 0xA9 / 255f, 0xF5 / 255f, 1f), panels[1].transform.FindChild("SectorBackground").GetComponent<tk2dSprite>().color);
            MeshRenderer portrait = panels[1].GetComponentInChildren<BountyPortrait>().GetComponent<MeshRenderer>();
            // Frames are run until the portrait is shown with a texture, since it isn't required
            // to have one yet.
            EngineSetup.RunUntil(() => portrait.enabled && portrait.material.mainTexture != null);
            // Before any choice the Go button doesn't take clicks and shows its inactive
            // background.
            Assert.False(holder.transform.FindChild("StartButton").GetComponent<tk2dUIItem>().enabled);
            Assert.Equal(new[] { false, true }, new[] { "StartButton/ActiveBackground", "StartButton/InactiveBackground" }.Select(p => Active(holder, p)));
            Assert.False(Active(holder, "SectorInfoContainer"));

            // The second AudioSource under AudioLib is the one whose one-shots are checked below.
            // Its record is cleared so that only this test's clicks count.
            AudioSource sounds = AudioLib.Instance.GetComponentsInChildren<AudioSource>()[1];
            sounds.Played.Clear();
            int selections = 0, confirms = 0;
            holder.OnSelected += () => selections++;
            Object.FindObjectOfType<BountySelectScene>().OnConfirm += () => confirms++;
            // Both panels are clicked in turn: each click raises OnSelected, and only the last one
            // stays highlighted.
            panels[0].GetComponent<tk2dUIItem>().Click();
            panels[1].GetComponent<tk2dUIItem>().Click();

            Assert.Equal(2, selections);
            Assert.Same(panels[1], holder.SelectedBounty);
            Assert.Equal(new[] { true, false, false, true }, panels.SelectMany(p => new[] { Active(p, "Background"), Active(p, "SelectedBackground") }));
            // Credits are formatted with "n0" so the expected group separator follows the running
            // culture.
            Assert.Equal(new[] { "Supplies", "+13 jumps", 1500.ToString("n0") }, new[] { "Supplies", "Jumps", "Credits" }.Select(t => Text(holder, t)));
            Assert.Equal("<b><color=#3FA9F5>Outer Rim</color></b>:" + Environment.NewLine + "Lawless space at the edge of the charts." + Environment.NewLine
                + "Pirates hide among the drifting wrecks." + Environment.NewLine, Text(holder, "SectorInfoContainer/SectorInfo"));
            Assert.Equal(new[] { true, false }, new[] { "StartButton/ActiveBackground", "StartButton/InactiveBackground" }.Select(p => Active(holder, p)));

            tk2dUIItem go = holder.transform.FindChild("StartButton").GetComponent<tk2dUIItem>();
            // The second click on Go must not confirm again: the result is one confirm, one
            // confirm sound, and a disabled button with its inactive background.
            go.Click();
            go.Click();
            Assert.Equal(1, confirms);
            Assert.Equal(new[] { "click", "click", "confirm" }, sounds.OneShots.Select(c => c.name));
            Assert.False(go.enabled);
            Assert.Equal(new[] { false, true }, new[] { "StartButton/ActiveBackground", "StartButton/InactiveBackground" }.Select(p => Active(holder, p)));
        }
    }

    [Fact]
    public void InTheCampaignTutorialTheFirstChoiceAndGoAreReportedOnceAndALaterVisitOffersTheSameBountiesUnreported()
    {
        using (var server = new StandInServer(0, EngineSetup.Root))
        {
            BountySelectPanelHolder holder = FromHubToBountySelect(server, BeforeTheCampaign);
            // Each offered bounty is keyed by its display name and crime id, for comparison with
            // the later visit.
            string[] offered = holder.Panels.Select(p => p.BountyProfile.GetDisplayName(" ", " ", "#FFFFFF") + " " + p.BountyProfile.Crime.Id).ToArray();
            holder.Panels[0].GetComponent<tk2dUIItem>().Click();
            holder.Panels[1].GetComponent<tk2dUIItem>().Click();
            holder.transform.FindChild("StartButton").GetComponent<tk2dUIItem>().Click();
            // Calling the scene's select handler straight after Go is expected not to add a second
            // 018i step.
            Object.FindObjectOfType<BountySelectScene>().OnSelectButtonClicked();
            EngineSetup.RunUntil(() => OnboardingSteps(server).Contains("018i_player_clicks_go"));

            // Marking campaign_start done ends the tutorial, so the next visit has no analytics
            // component and reports nothing.
            PlayerPrefs.SetInt("tutorial_completed_campaign_start", 1);
            SceneManager.LoadScene("BountySelect");
            EngineHost.RunFrame();
            holder = Object.FindObjectOfType<BountySelectPanelHolder>();
            Assert.Null(Object.FindObjectOfType<BountySelectSceneAnalyticsComponent>());
            Assert.Equal(offered, holder.Panels.Select(p => p.BountyProfile.GetDisplayName(" ", " ", "#FFFFFF") + " " + p.BountyProfile.Crime.Id));
            holder.Panels[0].GetComponent<tk2dUIItem>().Click();
            holder.transform.FindChild("StartButton").GetComponent<tk2dUIItem>().Click();
            // A second of frames gives any report from the second visit time to arrive before the
            // exact list is compared.
            EngineHost.RunFor(1f);
            // The two panel clicks on the first visit gave a single 018h step.
            Assert.Equal(new[] { "hub_player_clicks_campaign", "018h_player_chooses_a_target", "018i_player_clicks_go" }, OnboardingSteps(server));
        }
    }

    [Fact]
    public void InAMetagameEventTheChosenSystemShowsAtRankZeroWithoutClaimedBountiesAndItsBoxCentred()
    {
        using (var server = new StandInServer(0, EngineSetup.Root))
        {
            GameStart.ToHub(server);
            EngineHost.RegisterScene("BountySelect", EngineData.BuildBountySelect);
            // Session state is set before the load and cleared in finally, right after the first
            // frame, so a failing load can't leave event mode on for other tests.
            SessionState.Instance.IsMetagameEvent = true;
            SessionState.Instance.SelectedBountyRank = MainController.Instance.CMSData.BountyRanksData["rank_2"];
            try
            {
                SceneManager.LoadScene("BountySelect");
                EngineHost.RunFrame();
            }
            finally
            {
                SessionState.Instance.IsMetagameEvent = false;
                SessionState.Instance.SelectedBountyRank = null;
            }

            var holder = Object.FindObjectOfType<BountySelectPanelHolder>();
            // Rank 0 is shown although rank_2 was chosen, and the claimed-bounties texts are
            // empty.
            Assert.Equal(new[] { "Sol - Rank 0", "", "", "Go" },
                new[] { "SystemBox/SystemName", "BountiesClaimedBox/Label", "BountiesClaimedBox/Count", "StartButton/Label" }.Select(t => Text(holder, t)));
            Assert.False(Active(holder, "BountiesClaimedBox"));
            // With the claimed box hidden, the system box sits centred at x 0.
            Assert.Equal(new Vector3(0f, 10f, 0f), holder.transform.FindChild("SystemBox").position);
            Assert.All(holder.Panels, p => Assert.Equal("Outer Rim", p.BountyProfile.Sector.SectorName));
        }
    }

    [Fact]
    public void EachCaptainConfirmSendsItsOnboardingStep()
    {
        using (var server = new StandInServer(0, EngineSetup.Root))
        {
            GameStart.ToHub(server);
            var root = new GameObject("CaptainSelect");
            // The root starts inactive, so the scene component's start-up methods wait until the
            // confirm button has been set through reflection and the root is activated.
            root.SetActive(false);
            var confirm = new GameObject("ConfirmButton").AddComponent<tk2dUIItem>();
            confirm.transform.SetParent(root.transform);
            var scene = root.AddComponent<CaptainSelectScene>();
            typeof(CaptainSelectScene).GetField("_confirmButton", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(scene, confirm);
            root.SetActive(true);

            // Unlike Go on bounty select, each confirm click reports the step again, so two clicks
            // give two identical steps.
            confirm.Click();
            confirm.Click();
            EngineSetup.RunUntil(() => OnboardingSteps(server).Count == 2);
            Assert.Equal(new[] { "015a_player_confirms_name_and_avatar", "015a_player_confirms_name_and_avatar" }, OnboardingSteps(server));
        }
    }
}
