/*
 * Checks the sector generation rules against the shipped content file. Each test starts a fresh
 * engine and reads cms_data.json into a dictionary. It edits the first sector or zone record in
 * place, builds CMSData from that dictionary, and checks crew awards, zone and event blueprints,
 * battle blueprint choice and intel rewards. Random is seeded, so single picks repeat from run to
 * run. Weighting shares are checked by counting hundreds of draws against a tolerance band. Rarity
 * bonuses are read back through PlayerPrefs after awards are drawn.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CMS;
using CMS.Events;
using Rennelor.Tools;
using StarMap;
using UnityEngine;
using Xunit;

public class SectorRulesTests
{
    /// <summary>
    /// Reads and parses the file again on every call, so edits one test makes to its dictionary
    /// never reach another test's copy.
    /// </summary>
    private static Dictionary<string, object> Shipped()
    {
        string path = Path.Combine(EngineSetup.Root, "src", "StreamingAssets", "cms_data.json");
        return (Dictionary<string, object>)MiniJSON.Json.Deserialize(File.ReadAllText(path));
    }

    /// <summary>
    /// Returns the first record of a top-level content group. Tests edit it in place, and the edit
    /// shows only in a CMSData built afterwards from the same dictionary. This throws if the group
    /// is missing or empty, or if its first element is not an object.
    /// </summary>
    private static Dictionary<string, object> Entry(Dictionary<string, object> data, string group)
    {
        return (Dictionary<string, object>)((List<object>)data[group])[0];
    }

    /// <summary>
    /// Turns flat pairs into count/weighting records: CountWeightings(1, 1, 2, 3) gives count 1
    /// with weight 1 and count 2 with weight 3. Values stay long, the type MiniJSON gives integers.
    /// An odd number of arguments throws when it reads past the end.
    /// </summary>
    private static List<object> CountWeightings(params long[] countAndWeighting)
    {
        var list = new List<object>();
        for (int i = 0; i < countAndWeighting.Length; i += 2)
            list.Add(new Dictionary<string, object> { { "count", countAndWeighting[i] }, { "weighting", countAndWeighting[i + 1] } });
        return list;
    }

    // Battle parameters as content gives them, references resolved against the content.
    private static T Parameters<T>(CMSData content, Dictionary<string, object> data) where T : CMSDataCollection, new()
    {
        // Each call gets its own cache to collect the references Parse finds. CrossReferenceAll
        // must come after Parse so those references resolve to the objects in content, which is
        // what lets tests use Assert.Same against content's dictionaries.
        var cache = new CMSReferenceCache();
        T parameters;
        Parsing.Parse(out parameters, data, cache, null);
        Parsing.CrossReferenceAll(content, cache);
        return parameters;
    }

    [Fact]
    public void CrewAwardComesFromThePoolAndTheLosingRarityGainsItsBonus()
    {
        EngineSetup.Fresh();
        Random.seed = 5;
        var data = Shipped();
        // A single count weighting of 1 makes every award exactly one crew member, so
        // Assert.Single holds whatever the seed draws.
        Entry(data, "sectors")["awarded_crew_count_weightings"] = CountWeightings(1, 1);
        var content = new CMSData(data);
        Sector sector = content.SectorsData["outer_rim"];

        CrewMemberDefinition[] award = sector.SelectRandomCrewMembersFromPool();

        Assert.Single(award);
        Assert.Contains(award[0], sector.AwardedCrewMemberPool);
        // rarity_02 (bonus step 5) either won and starts again from 0, or lost and gained 5.
        float rareBonus = PlayerPrefs.GetFloat("dynamic_rarity_sector_award_rarity_02");
        Assert.Equal(award[0].Rarity.Id == "rarity_02" ? 0f : 5f, rareBonus);
    }

    [Fact]
    public void EventTypesAndThemesComeFromTheWeightings()
    {
        EngineSetup.Fresh();
        Random.seed = 5;
        var data = Shipped();
        var zone = Entry(data, "zones");
        // ToList copies the keys first because the loop writes to the dictionary it is reading.
        // With every weighting zeroed and only helpful_choice set to 1, each event can only be
        // HelpfulChoice.
        foreach (string weighting in zone.Keys.Where(k => k.EndsWith("_weighting")).ToList())
            zone[weighting] = 0L;
        zone["helpful_choice_weighting"] = 1L;
        zone["theme_weightings"] = new List<object> { new Dictionary<string, object> { { "theme", "themes.nebula" }, { "weighting", 1L } } };
        // One zone type with a single count of 2 fixes the number of generated zones at two.
        Entry(data, "sectors")["zone_weightings"] = new List<object>
        {
            new Dictionary<string, object> { { "value_field", "zones.asteroid_field" }, { "count_weightings", CountWeightings(2, 1) } }
        };
        var content = new CMSData(data);

        List<ZoneGenerationBlueprint> zones = SectorUtils.CalcZoneBlueprints(content.SectorsData["outer_rim"].ZoneWeightings, 4);

        Assert.Equal(2, zones.Count);
        Assert.All(zones, blueprint =>
        {
            // Each blueprint carries three event types here, all HelpfulChoice, and every theme is
            // the one nebula object from the content.
            Assert.Equal(new[] { EventType.HelpfulChoice, EventType.HelpfulChoice, EventType.HelpfulChoice }, blueprint.EventTypes);
            Assert.All(blueprint.Themes, theme => Assert.Same(content.ThemesData["nebula"], theme));
        });
    }

    [Fact]
    public void BattleBlueprintsAreChosenByTheirParameters()
    {
        EngineSetup.Fresh();
        var content = new CMSData(Shipped());
        Sector sector = content.SectorsData["outer_rim"];
        var threeEnemies = Parameters<CrewBattleParameters>(content, new Dictionary<string, object>
        {
            { "enemies_between", new Dictionary<string, object> { { "min", 3L }, { "max", 3L } } }
        });
        var bossTag = Parameters<ShipBattleParameters>(content, new Dictionary<string, object>
        {
            { "blueprint_tags", new List<object> { "shipbattle_blueprint_tags.boss" } }
        });

        Assert.Same(content.CrewBattleBlueprintsData["trio"], SectorUtils.GetCrewBattleBlueprint(sector, threeEnemies));
        Assert.Same(content.ShipBattleBlueprintsData["boss_targets"], SectorUtils.GetShipBattleBlueprint(sector, bossTag));
    }

    [Fact]
    public void IntelForAJumpIsTheJumpsOverThePercentageWithinTheVariance()
    {
        EngineSetup.Fresh();
        var content = new CMSData(Shipped());

        // 3 jumps at 0.5 give 6, varied by up to 10%.
        int intel = SectorUtils.GetIntelRewardForJump(content.SectorsData["outer_rim"]);

        // 6 varied by 10% lies between 5.4 and 6.6, so 5 to 7 allows for either rounding.
        Assert.InRange(intel, 5, 7);
    }

    [Fact]
    public void CountWeightingsKeepTheirSharesWhateverTheySumTo()
    {
        EngineSetup.Fresh();
        Random.seed = 11;
        var data = Shipped();
        // Weights 1 and 3 give count 2 three shares in four, about 300 of 400 draws. The band of
        // 260 to 340 allows for the spread.
        Entry(data, "sectors")["awarded_crew_count_weightings"] = CountWeightings(1, 1, 2, 3);
        // One crew member and one rarity leave only the count to vary between draws.
        Entry(data, "sectors")["awarded_crew_member_pool"] = new List<object> { "crew.001" };
        Entry(data, "sectors")["awarded_crew_rarity_weightings"] = new List<object>
        {
            new Dictionary<string, object> { { "rarity", "rarity.rarity_01" }, { "weighting", 1L } }
        };
        Sector sector = new CMSData(data).SectorsData["outer_rim"];

        int pairs = Enumerable.Range(0, 400).Count(i => sector.SelectRandomCrewMembersFromPool().Length == 2);

        Assert.InRange(pairs, 260, 340);
    }

    [Fact]
    public void TheRarityBonusGrowsWithEachLossWeighsInTheRollAndAnEmptyPoolRollsNothing()
    {
        EngineSetup.Fresh();
        Random.seed = 3;
        var data = Shipped();
        Entry(data, "sectors")["awarded_crew_count_weightings"] = CountWeightings(1, 1);
        var content = new CMSData(data);
        Sector sector = content.SectorsData["outer_rim"];
        const string rareKey = "dynamic_rarity_sector_award_rarity_02";

        // Tracing two awards in a row: if the second is rare, the bonus is back at 0. If only the
        // first is rare, it ends at 5 after one loss. If neither is rare, it ends at 10 after two
        // losses.
        bool firstRare = sector.SelectRandomCrewMembersFromPool()[0].Rarity.Id == "rarity_02";
        bool secondRare = sector.SelectRandomCrewMembersFromPool()[0].Rarity.Id == "rarity_02";
        Assert.Equal(secondRare ? 0f : firstRare ? 5f : 10f, PlayerPrefs.GetFloat(rareKey));

        // A huge stored bonus makes rarity_02 win the weighted roll, and winning resets the bonus
        // to 0.
        PlayerPrefs.SetFloat(rareKey, 100000f);
        Assert.Same(content.RarityData["rarity_02"], sector.SelectRandomCrewMembersFromPool()[0].Rarity);
        Assert.Equal(0f, PlayerPrefs.GetFloat(rareKey));

        // With an empty pool the award is empty and the bonus key is never written, so no rarity
        // roll took place.
        Entry(data, "sectors")["awarded_crew_member_pool"] = new List<object>();
        PlayerPrefs.DeleteKey(rareKey);
        Assert.Empty(new CMSData(data).SectorsData["outer_rim"].SelectRandomCrewMembersFromPool());
        Assert.False(PlayerPrefs.HasKey(rareKey));
    }

    [Fact]
    public void EachWeightingPicksItsOwnEventTypeAndNoThemesGiveNone()
    {
        EngineSetup.Fresh();
        Random.seed = 7;
        var expected = new[]
        {
            EventType.CrewBattle, EventType.ShipBattle, EventType.HelpfulChoice, EventType.NeutralChoice, EventType.UnhelpfulChoice,
            EventType.HelpfulFlavour, EventType.NeutralFlavour, EventType.UnhelpfulFlavour, EventType.Shop
        };
        // Each pass sets one weighting to 1 and the rest to 0, so the order of the nine arguments
        // must match expected.
        for (int band = 0; band < expected.Length; band++)
        {
            int[] w = new int[9];
            w[band] = 1;
            Assert.Equal(expected[band], SectorUtils.CalcEventTypeForWeightings(w[0], w[1], w[2], w[3], w[4], w[5], w[6], w[7], w[8]));
        }

        // An empty theme list gives null rather than throwing.
        Assert.Null(SectorUtils.CalcThemeForThemeWeighting(new ThemeWeighting[0]));
    }

    [Fact]
    public void BlueprintWeightsKeepTheirShares()
    {
        EngineSetup.Fresh();
        Random.seed = 13;
        var content = new CMSData(Shipped());
        Sector sector = content.SectorsData["outer_rim"];
        var twoOrThree = Parameters<CrewBattleParameters>(content, new Dictionary<string, object>
        {
            { "enemies_between", new Dictionary<string, object> { { "min", 2L }, { "max", 3L } } }
        });
        // Either tag qualifies, so patrol_wave and boss_targets are both candidates.
        var bothTags = Parameters<ShipBattleParameters>(content, new Dictionary<string, object>
        {
            { "blueprint_tags", new List<object> { "shipbattle_blueprint_tags.patrol", "shipbattle_blueprint_tags.boss" } }
        });

        // pair 2 : trio 1, patrol_wave 3 : boss_targets 1.
        int pairs = Enumerable.Range(0, 300).Count(i => SectorUtils.GetCrewBattleBlueprint(sector, twoOrThree).Id == "pair");
        int patrols = Enumerable.Range(0, 400).Count(i => SectorUtils.GetShipBattleBlueprint(sector, bothTags).Id == "patrol_wave");

        // The expected counts are 200 of 300 for 2:1 and 300 of 400 for 3:1. Each band allows 30
        // either way.
        Assert.InRange(pairs, 170, 230);
        Assert.InRange(patrols, 260, 340);
    }

    [Fact]
    public void BlueprintChoiceFallsBackWhenNothingQualifies()
    {
        EngineSetup.Fresh();
        Random.seed = 17;
        var data = Shipped();
        // The sector keeps only patrol_wave, so nothing in its own list carries the boss tag.
        Entry(data, "sectors")["ship_battle_blueprints"] = new List<object> { "shipbattle_blueprints.patrol_wave" };
        var content = new CMSData(data);
        // Installs this content as the game's current content, which the pick without parameters
        // draws from.
        MainController.Instance.CoreState.CMSData = content;
        Sector sector = content.SectorsData["outer_rim"];
        var sixEnemies = Parameters<CrewBattleParameters>(content, new Dictionary<string, object>
        {
            { "enemies_between", new Dictionary<string, object> { { "min", 6L }, { "max", 6L } } }
        });
        var bossTag = Parameters<ShipBattleParameters>(content, new Dictionary<string, object>
        {
            { "blueprint_tags", new List<object> { "shipbattle_blueprint_tags.boss" } }
        });

        // No blueprint has six enemies, so every one of the sector's qualifies.
        Assert.Contains(SectorUtils.GetCrewBattleBlueprint(sector, sixEnemies), sector.CrewBattleBlueprints);
        // The sector has no boss blueprint, so its own list is used.
        Assert.Same(content.ShipBattleBlueprintsData["patrol_wave"], SectorUtils.GetShipBattleBlueprint(sector, bossTag));
        // Without parameters the pick is over the whole content, outside the sector's list too.
        var picked = Enumerable.Range(0, 20).Select(i => SectorUtils.GetShipBattleBlueprint(sector, null).Id).ToList();
        // With the seed fixed the twenty picks repeat, and boss_targets among them shows the pick
        // reaches past the sector's list.
        Assert.Contains("boss_targets", picked);
    }
}
