using System.Collections.Generic;
using System.Linq;
using BountyStars.Api.State.Campaigns;
using BountyStars.Api.State.Campaigns.Responses;
using CMS;
using Rennelor.Tools;
using Xunit;

public class CampaignTests
{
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

        data.SetCredits(100);
        data.AddCredits(50);
        data.RemoveCredits(30);
        data.SetJumps(5);
        data.AddJumps(2);
        data.RemoveJumps(4);
        Assert.Equal(120, data.GetCredits());
        Assert.Equal(3, data.GetJumps());
        Assert.Equal(3, creditChanges);

        data.PopulateCargo(new List<CargoResponse> { Cargo(CargoType.XpItem, "xp_small") });
        data.AddCargo(new CargoItem(CargoType.Weapon, "torpedo"));
        Assert.Equal(2, cargoChanges);
        Assert.Equal(new[] { "xp_small", "torpedo" }, data.GetCargo().Select(item => item.Name));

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
        Assert.True(data.HasWeaponInCargo(new Weapon("torpedo")));
        Assert.False(data.HasWeaponInCargo(new Weapon("laser")));
        Assert.True(data.HasShipConsumable());
        Assert.False(data.HasCrewConsumable());

        // A fresh item with the same type and name removes the one in the hold; the schematic
        // of the same name stays.
        data.RemoveCargo(new CargoItem(CargoType.Weapon, "torpedo"));
        Assert.False(data.HasShipConsumable());
        Assert.Equal(5, data.GetCargoCount());
        data.RemoveCargo(new CargoItem(CargoType.Weapon, "torpedo"));
        Assert.Equal(5, data.GetCargoCount());

        data.AddCargo(new CargoItem(CargoType.CrewBattleConsumable, "medkit"));
        data.AddCargo(new CargoItem(CargoType.Weapon, "laser"));
        data.ClearLootItems();
        Assert.Equal(new[] { "medkit", "laser" }, data.GetCargo().Select(item => item.Name));
        Assert.True(data.HasCrewConsumable());
        Assert.Equal(CargoType.Weapon, data.GetCargo()[1].ToRequest().Type);
        Assert.Equal("laser", data.GetCargo()[1].ToRequest().ContentId);
    }

    public class RankContent
    {
        public CampaignSystemsData Systems;
        public BountyRanksData Ranks;
    }

    [Fact]
    public void TheBountyRankForALevelIsTheExactMatchWithItsSystemAndNullPastTheLast()
    {
        EngineSetup.Fresh();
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
        Parsing.CrossReferenceAll(content, cache);

        BountyRank rank = BountyRankUtils.FindBountyRankForBountyRankLevel(content.Ranks, 2);
        Assert.Equal("rank_2", rank.Id);
        Assert.Equal("vega", rank.System.Id);
        Assert.Equal("Vega", rank.System.Name);
        Assert.Null(BountyRankUtils.FindBountyRankForBountyRankLevel(content.Ranks, 3));
    }
}
