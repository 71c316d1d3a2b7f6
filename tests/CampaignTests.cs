using System.Collections.Generic;
using System.IO;
using System.Linq;
using BountyStars.Api.State.Bounties;
using BountyStars.Api.State.Campaigns;
using BountyStars.Api.State.Campaigns.Responses;
using BountyStars.Api.State.Events.Responses;
using BountyStars.Api.State.Users.Responses;
using CMS;
using Newtonsoft.Json.Linq;
using Rennelor.Tools;
using UnityEngine;
using Xunit;

public class CampaignTests
{
    /// <summary>
    /// A content entry with only an id, enough for HasWeaponInCargo to match cargo by name.
    /// </summary>
    private class Weapon : CMSDataGroup
    {
        public Weapon(string id) { Id = id; }
    }

    private static CargoResponse Cargo(CargoType type, string contentId)
    {
        return new CargoResponse { Type = type, ContentId = contentId };
    }

    [Fact]
    public void CreditsAndCargoChangesReachTheRegisteredCallbacksUntilCleared()
    {
        EngineSetup.Fresh();
        var data = new CampaignProtectedData();
        int creditChanges = 0, cargoChanges = 0;
        System.Action onCredits = () => creditChanges++;
        data.RegisterOnCreditsChangedCallback(onCredits);
        data.RegisterOnCargoChangedCallback(() => cargoChanges++);

        // Credits go 100 + 50 - 30 = 120 over three changes; jumps go 5 + 2 - 4 = 3, and jump
        // changes don't raise the credits callback.
        data.SetCredits(100);
        data.AddCredits(50);
        data.RemoveCredits(30);
        data.SetJumps(5);
        data.AddJumps(2);
        data.RemoveJumps(4);
        Assert.Equal(120, data.GetCredits());
        Assert.Equal(3, data.GetJumps());
        Assert.Equal(3, creditChanges);

        // Populating the hold and adding one item each raise the cargo callback once, and GetCargo
        // keeps insertion order.
        data.PopulateCargo(new List<CargoResponse> { Cargo(CargoType.XpItem, "xp_small") });
        data.AddCargo(new CargoItem(CargoType.Weapon, "torpedo"));
        Assert.Equal(2, cargoChanges);
        Assert.Equal(new[] { "xp_small", "torpedo" }, data.GetCargo().Select(item => item.Name));

        // After its removal the credits callback stays at 3; after ClearAllCallbacks the cargo
        // callback stays at 2.
        data.RemoveOnCreditsChangedCallback(onCredits);
        data.AddCredits(1);
        Assert.Equal(3, creditChanges);
        data.ClearAllCallbacks();
        data.AddCargo(new CargoItem(CargoType.Contraband, "spice"));
        Assert.Equal(2, cargoChanges);
    }

    [Fact]
    public void CargoRulesMatchByTypeAndNameAndLootIsEverythingButWeaponsAndConsumables()
    {
        EngineSetup.Fresh();
        var data = new CampaignProtectedData();
        data.PopulateCargo(new List<CargoResponse>
        {
            Cargo(CargoType.Schematic, "torpedo"),
            Cargo(CargoType.Weapon, "torpedo"),
            Cargo(CargoType.EvolutionItem, "crystal"),
            Cargo(CargoType.GoldenSchematic, "armour_gold"),
            Cargo(CargoType.Contraband, "spice"),
            Cargo(CargoType.XpItem, "xp_small"),
        });
        // A held torpedo is found by its id; laser, not held, isn't.
        Assert.True(data.HasWeaponInCargo(new Weapon("torpedo")));
        Assert.False(data.HasWeaponInCargo(new Weapon("laser")));
        // A ship consumable is reported while the Weapon torpedo is held, and the check turns
        // false once that item is removed below.
        Assert.True(data.HasShipConsumable());
        Assert.False(data.HasCrewConsumable());

        // A fresh item with the same type and name removes the one in the hold; the schematic
        // of the same name stays.
        data.RemoveCargo(new CargoItem(CargoType.Weapon, "torpedo"));
        Assert.False(data.HasShipConsumable());
        // Six items less the one Weapon torpedo leaves 5; a second removal finds no match and
        // changes nothing.
        Assert.Equal(5, data.GetCargoCount());
        data.RemoveCargo(new CargoItem(CargoType.Weapon, "torpedo"));
        Assert.Equal(5, data.GetCargoCount());

        data.AddCargo(new CargoItem(CargoType.CrewBattleConsumable, "medkit"));
        data.AddCargo(new CargoItem(CargoType.Weapon, "laser"));
        // ClearLootItems removes the five items left from the populated hold and keeps the medkit
        // and laser, in order.
        data.ClearLootItems();
        Assert.Equal(new[] { "medkit", "laser" }, data.GetCargo().Select(item => item.Name));
        Assert.True(data.HasCrewConsumable());
        // ToRequest turns a held item back into the type and content id sent to the server.
        Assert.Equal(CargoType.Weapon, data.GetCargo()[1].ToRequest().Type);
        Assert.Equal("laser", data.GetCargo()[1].ToRequest().ContentId);
    }

    /// <summary>
    /// Receives the parsed systems and ranks; after cross-referencing, each rank's system field
    /// holds the parsed system.
    /// </summary>
    public class RankContent
    {
        public CampaignSystemsData Systems;
        public BountyRanksData Ranks;
    }

    [Fact]
    public void TheBountyRankForALevelIsTheExactMatchWithItsSystemAndNullPastTheLast()
    {
        EngineSetup.Fresh();
        // Whole numbers are given as long, the type MiniJSON produces for them. Each rank's system
        // is an id string that CrossReferenceAll resolves to the parsed system.
        var data = new Dictionary<string, object>
        {
            { "campaign_systems", new List<object>
                {
                    new Dictionary<string, object> { { "id", "sol" }, { "name", "Sol" } },
                    new Dictionary<string, object> { { "id", "vega" }, { "name", "Vega" } },
                } },
            { "bounty_ranks", new List<object>
                {
                    new Dictionary<string, object> { { "id", "rank_1" }, { "rank_level", 1L }, { "system", "sol" } },
                    new Dictionary<string, object> { { "id", "rank_2" }, { "rank_level", 2L }, { "system", "vega" } },
                } },
        };
        var content = new RankContent();
        var cache = new CMSReferenceCache();
        Parsing.ParseDictionaries(content, data, cache);
        // Cross-referencing after parsing is what turns rank_2's "vega" into the system object
        // with its name.
        Parsing.CrossReferenceAll(content, cache);

        BountyRank rank = BountyRankUtils.FindBountyRankForBountyRankLevel(content.Ranks, 2);
        Assert.Equal("rank_2", rank.Id);
        Assert.Equal("vega", rank.System.Id);
        Assert.Equal("Vega", rank.System.Name);
        // No rank has level 3, so the lookup gives null rather than the nearest lower rank.
        Assert.Null(BountyRankUtils.FindBountyRankForBountyRankLevel(content.Ranks, 3));
    }

    // What the server has received so far, read under the lock it records them under.
    private static T Received<T>(StandInServer server, System.Func<T> read)
    {
        lock (server)
            return read();
    }

    private static List<string> ApiCalls(StandInServer server)
    {
        return Received(server, () => server.ApiCalls.ToList());
    }

    private static JArray HeldCargo(params string[] typeAndId)
    {
        // Arguments alternate type then content id, and each pair becomes one cargo entry in the
        // shape assigned to the server's campaign JSON.
        var cargo = new JArray();
        for (int i = 0; i < typeAndId.Length; i += 2)
            cargo.Add(new JObject { { "Type", typeAndId[i] }, { "ContentId", typeAndId[i + 1] } });
        return cargo;
    }

    private static JObject CapturedBounty(int rank, int seed)
    {
        // Builds a previous bounty with a human look from the given seed, at the given rank, in
        // the outer_rim sector.
        return JObject.FromObject(new { BountyAppearance = new { SpeciesId = "human", Seed = seed }, BountyRank = rank, SectorId = "outer_rim" });
    }

    private static IEnumerable<string> CargoNames(CampaignData data)
    {
        return data.GetCargo().Select(item => item.Name);
    }

    [Fact]
    public void TheServersCampaignBuildsTheUsersCampaignAndTheHoldFillsTheMothershipsSlots()
    {
        using (var server = new StandInServer(0, EngineSetup.Root))
        {
            server.NewPlayerCampaign["BountyRank"] = 2;
            server.NewPlayerCampaign["Streak"] = 3;
            server.NewPlayerCampaign["Cargo"] = HeldCargo("Weapon", "torpedo", "XpItem", "xp_small");
            server.NewPlayerCampaign["PreviousBounties"] = new JArray(CapturedBounty(2, 7));
            GameStart.ToHub(server);
            CampaignData data = User.Instance.CampaignData;

            Assert.Equal(5, data.GetCampaignBountyRankLevel());
            Assert.Equal(10, data.GetJumps());
            Assert.Equal(500, data.GetCredits());
            Assert.Equal(new[] { "torpedo", "xp_small" }, CargoNames(data));
            CampaignData.CapturedBounty captured = data.GetCapturedBountiesInfo().Single();
            Assert.Equal(2, captured.Rank);
            // A captured bounty's name is wrapped in the given colour tag.
            Assert.Contains("<color=#FF0000>", captured.GetBountyNameWithColour("#FF0000"));

            int creditChanges = 0;
            data.RegisterOnCreditsChangedCallback(() => creditChanges++);
            data.AddCredits(50);
            Assert.Equal(550, data.GetCredits());
            Assert.Equal(1, creditChanges);

            // The mothership has 4 cargo slots: full at 4 items, overloaded past them.
            data.AddCargoItem(new CargoItem(CargoType.XpItem, "xp_small"), false);
            Assert.False(data.IsCargoFull());
            data.AddCargoItem(new CargoItem(CargoType.Contraband, "spice"), false);
            Assert.True(data.IsCargoFull());
            Assert.False(data.IsCargoOverloaded());
            data.AddCargoItem(new CargoItem(CargoType.Contraband, "spice"), false);
            Assert.True(data.IsCargoOverloaded());
        }
    }

    [Fact]
    public void CargoChangedOnAHuntGoesToTheServerAsShopStepsAndTrashingWaitsForTheHuntToEnd()
    {
        using (var server = new StandInServer(0, EngineSetup.Root))
        {
            // An active bounty at node 4 whose latest step is 2, so new steps are numbered from 3.
            server.NewPlayerCampaign["Bounty"] = JObject.FromObject(new { Active = true, UniqueId = "bounty-1", SectorId = "outer_rim", CurrentNodeId = 4, LatestBountyStep = 2, RollCount = 3 });
            server.NewPlayerCampaign["Cargo"] = HeldCargo("XpItem", "xp_small");
            GameStart.ToHub(server);
            CampaignData data = User.Instance.CampaignData;

            // Adding and removing cargo during the hunt each send one POST /bounty/update, stored
            // as shop steps 3 and 4 at the current node with a neutral outcome.
            data.AddCargoItem(new CargoItem(CargoType.Weapon, "torpedo"));
            data.RemoveCargoItem(new CargoItem(CargoType.XpItem, "xp_small"));
            Assert.Equal(new[] { "torpedo" }, CargoNames(data));
            EngineSetup.RunUntil(() => ApiCalls(server).Count(call => call == "POST /bounty/update") == 2);

            UserResponse user = null;
            // The user is fetched again from the server, so the assertions check what the server
            // stored, not the client's copy.
            MainController.Instance.GameAPI.GetUser(response => user = response, true);
            EngineSetup.RunUntil(() => user != null);
            Assert.Equal(new[] { "torpedo" }, user.Campaign.Cargo.Select(item => item.ContentId));
            Assert.Equal(new[] { 3, 4 }, user.Campaign.Bounty.BountySteps.Select(step => step.StepId));
            Assert.All(user.Campaign.Bounty.BountySteps, step =>
            {
                Assert.Equal(BountyStepType.Shop, step.StepType);
                Assert.Equal(4, step.NodeId);
                Assert.Equal(BountyStepOutcome.Neutral, step.StepData.Outcome);
            });

            // During an active hunt trashing is held back: half a second later no trash call was
            // made and the hold is unchanged.
            data.TrashCargoItem(data.GetCargo()[0]);
            EngineHost.RunFor(0.5f);
            Assert.DoesNotContain("POST /campaign/cargo/trash", ApiCalls(server));
            Assert.Equal(new[] { "torpedo" }, CargoNames(data));
        }
    }

    [Fact]
    public void TrashedCargoGoesToTheServerAndTheHoldTakesItsAnswer()
    {
        using (var server = new StandInServer(0, EngineSetup.Root))
        {
            server.NewPlayerCampaign["Cargo"] = HeldCargo("Weapon", "torpedo", "XpItem", "xp_small", "Weapon", "torpedo");
            GameStart.ToHub(server);
            CampaignData data = User.Instance.CampaignData;
            int cargoChanges = 0;
            data.RegisterOnCargoChangedCallback(() => cargoChanges++);

            // The hold doesn't change on the trash call itself. It takes the server's answer, with
            // the first torpedo gone and the order kept, and raises the cargo callback once.
            data.TrashCargoItem(data.GetCargo()[0]);
            Assert.Equal(3, data.GetCargoCount());
            EngineSetup.RunUntil(() => data.GetCargoCount() == 2);
            Assert.Equal(new[] { "xp_small", "torpedo" }, CargoNames(data));
            Assert.Equal(1, cargoChanges);
            Assert.Contains("POST /campaign/cargo/trash", ApiCalls(server));
        }
    }

    [Fact]
    public void AMetagameEventResponseSwitchesToEventModeAndTheCampaignsResponseSwitchesBack()
    {
        EngineSetup.Fresh();
        // The campaign's rank 3 and streak 2 are the starting values that the later campaign
        // response is checked against.
        var campaign = new CampaignResponse { BountyRank = 3, Streak = 2, JumpsRemaining = 10, CampaignCurrency = 500, Cargo = new List<CargoResponse>(), PreviousBounties = new List<PreviousBountyResponse>() };
        var eventRun = new UserEventResponse { EventId = "winter_hunt", System = "vega", JumpsRemaining = 4, CampaignCurrency = 50, Cargo = new[] { Cargo(CargoType.Contraband, "spice") } };
        var data = new CampaignData(campaign);

        // An event response swaps in the event's jumps, credits and cargo and records its id and
        // system.
        data.ParseResponse(eventRun);
        Assert.True(data.IsMetagameEvent);
        Assert.Equal("winter_hunt", data.MetagameEventId);
        Assert.Equal("vega", data.MetagameEventSystemId);
        Assert.Equal(4, data.GetJumps());
        Assert.Equal(50, data.GetCredits());
        Assert.Equal(new[] { "spice" }, CargoNames(data));

        // Back on the campaign the streak is refreshed and the starting rank kept.
        campaign.BountyRank = 1;
        // The rank stays at 3 while the streak becomes 4, so the level is 3 + 4 = 7, not the
        // response's 1 + 4.
        campaign.Streak = 4;
        data.ParseResponse(campaign);
        Assert.False(data.IsMetagameEvent);
        Assert.Equal(7, data.GetCampaignBountyRankLevel());
        // The hold follows the campaign response, whose cargo list is empty.
        Assert.Equal(0, data.GetCargoCount());

        // Built straight from an event response, the level is 1.
        var eventData = new CampaignData(eventRun);
        Assert.True(eventData.IsMetagameEvent);
        Assert.Equal(1, eventData.GetCampaignBountyRankLevel());
    }

    [Fact]
    public void ARefreshCapturesOnlyTheNewBountiesAndTheSameLooksGiveTheSameName()
    {
        EngineSetup.Fresh();
        string path = Path.Combine(EngineSetup.Root, "src", "StreamingAssets", "cms_data.json");
        // Loads the repository's cms_data.json into the shared content state before any
        // CampaignData is built.
        MainController.Instance.CoreState.CMSData = new CMSData((Dictionary<string, object>)MiniJSON.Json.Deserialize(File.ReadAllText(path)));
        var first = CapturedBounty(1, 7).ToObject<PreviousBountyResponse>();
        var campaign = new CampaignResponse { BountyRank = 1, Cargo = new List<CargoResponse>(), PreviousBounties = new List<PreviousBountyResponse> { first } };
        var data = new CampaignData(campaign);
        // Kept to check that a refresh reuses existing captured-bounty objects rather than
        // rebuilding them.
        CampaignData.CapturedBounty held = data.GetCapturedBountiesInfo()[0];

        // The refresh keeps the first bounty and adds two: rank 2 with seed 11, and rank 3 with
        // seed 7, the first bounty's seed.
        campaign.PreviousBounties = new List<PreviousBountyResponse> { first, CapturedBounty(2, 11).ToObject<PreviousBountyResponse>(), CapturedBounty(3, 7).ToObject<PreviousBountyResponse>() };
        data.ParseResponse(campaign);

        List<CampaignData.CapturedBounty> captured = data.GetCapturedBountiesInfo();
        Assert.Same(held, captured[0]);
        Assert.Equal(new[] { 1, 2, 3 }, captured.Select(bounty => bounty.Rank));
        // With the same species and seed 7 but a different rank, the name and character parts are
        // expected to match.
        Assert.Equal(captured[0].BountyName, captured[2].BountyName);
        Assert.Equal(captured[0].BountyVisuals.CharacterParts, captured[2].BountyVisuals.CharacterParts);
    }

    [Fact]
    public void CampaignOnboardingPromptsReportTheirStepsInOrderThenTheBeginHunt()
    {
        using (var server = new StandInServer(0, EngineSetup.Root))
        {
            GameStart.ToHub(server);
            // The scene, tutorial controller and analytics component are created as bare objects
            // rather than by loading the campaign scene.
            var scene = new GameObject("CampaignScene").AddComponent<Campaign.CampaignScene>();
            var tutorial = new GameObject("TutorialController").AddComponent<TutorialController>();
            new GameObject("Analytics").AddComponent<CampaignSceneAnalyticsComponent>();

            // The five prompt calls, the close among them, plus the begin-hunt click are expected
            // to give exactly five progress steps, in the order listed below.
            tutorial.PromptContinued(0);
            tutorial.PromptClosed();
            tutorial.PromptContinued(2);
            tutorial.PromptContinued(3);
            tutorial.PromptContinued(4);
            scene.OnBeginHuntClicked();

            // On each call, copies the recorded list under the server's lock, then keeps the ids
            // of progress events in order.
            System.Func<IEnumerable<string>> progress = () => Received(server, () => server.AnalyticsReceived.ToList())
                .Where(received => (string)received.Value["event"] == "progress")
                .Select(received => (string)received.Value["properties"]["id"]);
            EngineSetup.RunUntil(() => progress().Count() >= 5);
            Assert.Equal(new[] { "018c_new_captain", "018d_only_rank_one", "018e_do_well", "018f_who_knows", "018g_player_clicks_begin_hunt" }, progress());
        }
    }
}
