/*
 * Parses the shipped cms_data.json as the game does: MiniJSON turns the text into nested
 * dictionaries, then the CMSData constructor builds the model. The tests check that references
 * between groups resolve to shared objects and that absent fields take defaults. They also check
 * which missing data is tolerated and which throws, where descriptions come from, one-element
 * lists and dangling references. Each test reads a fresh copy through Shipped, so its edits stay
 * local. Sector returns the first "sectors" entry, which is edited in place and read back as
 * outer_rim.
 */
using System.Collections.Generic;
using System.IO;
using CMS;
using UnityEngine;
using Xunit;

public class ContentTests
{
    // The shipped content as the game reads it: the bundled file through MiniJSON.
    private static Dictionary<string, object> Shipped()
    {
        string path = Path.Combine(EngineSetup.Root, "src", "StreamingAssets", "cms_data.json");
        return (Dictionary<string, object>)MiniJSON.Json.Deserialize(File.ReadAllText(path));
    }

    private static Dictionary<string, object> Sector(Dictionary<string, object> data)
    {
        // Expects "sectors" to be a non-empty list; the casts throw if the shape differs.
        return (Dictionary<string, object>)((List<object>)data["sectors"])[0];
    }

    [Fact]
    public void ShippedContentParsesWithReferencesResolved()
    {
        EngineSetup.Fresh();
        var problems = new List<string>();
        // Collects everything above plain Log level, so any warning or error during parsing fails
        // the test. The handler is removed in finally even if the constructor throws.
        Application.LogCallback onLog = (text, stack, type) => { if (type != LogType.Log) problems.Add(text); };
        Application.logMessageReceived += onLog;
        CMSData content;
        try
        {
            content = new CMSData(Shipped());
        }
        finally
        {
            Application.logMessageReceived -= onLog;
        }

        Assert.Empty(problems);
        Sector sector = content.SectorsData["outer_rim"];
        Assert.Equal(new[] { content.CrewMemberDefinitionData["001"], content.CrewMemberDefinitionData["002"] }, sector.AwardedCrewMemberPool);
        // Assert.Same checks that a reference points at the very instance held in the other group.
        Assert.Same(content.RarityData["rarity_02"], sector.AwardedCrewMemberPool[1].Rarity);
        Assert.Same(content.ZonesData["asteroid_field"], sector.ZoneWeightings[0].Zone);
        Assert.Same(content.ThemesData["derelict"], content.ZonesData["asteroid_field"].ThemeWeightings[0].Theme);
        Assert.Same(content.ShipBattleBlueprintTagsData["boss"], sector.ShipBattleBlueprints[1].Tag);
        Assert.Equal("Pirates hide among the drifting wrecks.", sector.Descriptions[1]);
        Assert.Same(content.ShipAbilitiesData["shields"], content.PlayerShipsData["test_assaultling"].RarityUpgradePathway[0].UpgradeEntry.AbilityRef);
        // Bounty rank level 2 resolves its system reference to the "sol" campaign system.
        Assert.Same(content.CampaignSystemsData["sol"], BountyRankUtils.FindBountyRankForBountyRankLevel(content.BountyRanksData, 2).System);
        Assert.Equal(2, content.StarMapSettings.ClueNodeTargetDistanceFromPlayer.Min);
        Assert.Equal(6f, content.ShipBattleSettings.RadiationRadius);
        Assert.False(content.KillSwitchData["kill_gacha_complete"].Activated);
    }

    [Fact]
    public void AbsentFieldsTakeTheirDefaultsAndPresentOnesOverrideThem()
    {
        EngineSetup.Fresh();
        var content = new CMSData(Shipped());

        ObjectiveDefinition objective = content.QuestObjectivesData["defeat_3_crew"].ObjectiveDefinition;
        // "defeat_3_crew" sets only the crew count. The rest take defaults: streak 0, Win, Exactly
        // and no faction.
        Assert.Equal(3, objective.EnemyCrewDefeated);
        Assert.Equal(0, objective.BountyStreak);
        Assert.Equal(ObjectiveDefinition.WinConditionEnum.Win, objective.WinCondition);
        Assert.Equal(ObjectiveDefinition.OperatorEnum.Exactly, objective.Operator);
        Assert.Null(objective.CrewFaction);
        Assert.Equal(ObjectiveDefinition.NodeTypeEnum.Shop, content.QuestObjectivesData["visit_shop"].ObjectiveDefinition.NodeType);

        StampBookRewards reward = content.StampBooksData["daily_book"].Rewards[0];
        // The reward sets only soft currency, so hard currency defaults to 0 and crew to null.
        Assert.Equal(100, reward.SoftCurrency);
        Assert.Equal(0, reward.HardCurrency);
        Assert.Null(reward.Crew);

        // Without a default, an absent field keeps what the constructor gave.
        Assert.Null(content.PlayerShipsData["test_assaultling"].RarityUpgradePathway[1].UpgradeEntry.AbilityRef);
    }

    [Fact]
    public void AMissingRequiredGroupIsLeftOutWhileAMissingSettingsObjectRefusesTheContent()
    {
        EngineSetup.Fresh();
        var withoutGroup = Shipped();
        // Removing the crew group leaves its dictionary null while the other groups still parse.
        // Removing the campaign_settings object makes construction throw KeyNotFoundException
        // instead.
        withoutGroup.Remove("crew");
        var content = new CMSData(withoutGroup);
        Assert.Null(content.CrewMemberDefinitionData);
        Assert.NotEmpty(content.SectorsData);

        var withoutSettings = Shipped();
        withoutSettings.Remove("campaign_settings");
        Assert.Throws<KeyNotFoundException>(() => new CMSData(withoutSettings));
    }

    [Fact]
    public void SectorDescriptionsComeFromTheStringTableOrInline()
    {
        EngineSetup.Fresh();
        var tableAsObject = Shipped();
        // The description table as an object: the sector's descriptions come from its entries
        // keyed outer_rim_1 and outer_rim_2.
        tableAsObject["sector_descriptions"] = new Dictionary<string, object> { { "outer_rim_1", "Edge" }, { "outer_rim_2", "Wrecks" } };
        Assert.Equal(new[] { "Edge", "Wrecks" }, new CMSData(tableAsObject).SectorsData["outer_rim"].Descriptions);

        var inline = Shipped();
        // Inline descriptions use the string as given, and a non-string value such as 5 becomes
        // null rather than an error.
        Sector(inline)["descriptions"] = new List<object>
        {
            new Dictionary<string, object> { { "description", "Told here" } },
            new Dictionary<string, object> { { "description", 5L } },
        };
        Assert.Equal(new[] { "Told here", null }, new CMSData(inline).SectorsData["outer_rim"].Descriptions);

        ((Dictionary<string, object>)((List<object>)Sector(inline)["descriptions"])[1]).Remove("description");
        // Once the key is gone, construction throws. The exception may be wrapped, so the
        // innermost one is checked to be KeyNotFoundException.
        var error = Assert.ThrowsAny<System.Exception>(() => new CMSData(inline));
        Assert.IsType<KeyNotFoundException>(error.GetBaseException());
    }

    [Fact]
    public void AOneElementListStandsForASingleObject()
    {
        EngineSetup.Fresh();
        var data = Shipped();
        // A one-element list where an object is expected is read as that object, giving Max 7.
        Sector(data)["bounty_distance_bounds"] = new List<object> { new Dictionary<string, object> { { "min", 4L }, { "max", 7L } } };

        Assert.Equal(7, new CMSData(data).SectorsData["outer_rim"].BountyDistanceBounds.Max);
    }

    [Fact]
    public void AReferenceToAMissingIdIsLeftOut()
    {
        EngineSetup.Fresh();
        var data = Shipped();
        // The reference to crew "999" does not resolve, and "temporary_crew.nobody" does not
        // resolve either.
        Sector(data)["awarded_crew_member_pool"] = new List<object> { "crew.001", "crew.999", "crew.002" };
        Sector(data)["shop_mercenaries"] = "temporary_crew.nobody";

        var content = new CMSData(data);

        Sector sector = content.SectorsData["outer_rim"];
        // The missing entry is dropped and the array keeps its length, so for 001, 999, 002 the
        // pool is 001, 002, null. The single unresolved reference leaves ShopMercenaries null.
        Assert.Equal(new[] { content.CrewMemberDefinitionData["001"], content.CrewMemberDefinitionData["002"], null }, sector.AwardedCrewMemberPool);
        Assert.Null(sector.ShopMercenaries);
    }
}
