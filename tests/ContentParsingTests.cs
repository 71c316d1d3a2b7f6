/*
 * Tests Parsing's reflection-driven filling of content. ParseDictionaries walks a container's
 * fields and fills each one from the raw data list under its definition type's CMSKey. Along the
 * way it converts numbers and nested objects into typed fields. Content mirrors the game
 * container's shape. OptionalGroup's key names a group that Data never has. Data builds raw
 * dictionaries shaped as MiniJSON yields them: lists of objects holding longs, doubles and
 * strings. The last tests cover enum strings and the base-stat fallback.
 */
using System.Collections.Generic;
using CMS;
using Rennelor.Tools;
using Xunit;

public class ContentParsingTests
{
    // The content container's shape: public dictionary fields keyed by the definitions' CMSKey.
    public class Content
    {
        public Dictionary<string, StarMapSettings> StarMapSettings;
        public ShipBaseStatsData ShipBaseStats;
        public ShipBattleBlueprintTagsData BlueprintTags;
        public QuestTagsData QuestTags;
    }

    [CMSKey("absent_group", true)]
    public class OptionalGroup : CMSDataGroup
    {
    }

    public class ContentWithOptional : Content
    {
        public Dictionary<string, OptionalGroup> Optional;
    }

    private static Dictionary<string, object> Group(string id, params object[] pairs)
    {
        // Pairs alternate key and value, so Group("boss", "description", "Boss wave") gives {id:
        // boss, description: Boss wave}. An odd count throws when the last value is read, and a
        // repeated key keeps its later value.
        var group = new Dictionary<string, object> { { "id", id } };
        for (int i = 0; i < pairs.Length; i += 2)
            group[(string)pairs[i]] = pairs[i + 1];
        return group;
    }

    private static Dictionary<string, object> Data()
    {
        return new Dictionary<string, object>
        {
            { "star_map_settings", new List<object> { Group("default",
                "horizontal_spacing", 2.5, "vertical_spacing", 3L, "max_radar_radius", 7L,
                "clue_node_distance_from_player", new Dictionary<string, object> { { "min", 2L }, { "max", 5L } }) } },
            { "shipbattle_ship_base_stats", new List<object> { Group("speed", "base_name", "Speed", "base_value", 1.5),
                                                               Group("health", "base_name", "Health", "base_value", 100L) } },
            { "shipbattle_blueprint_tags", new List<object> { Group("boss", "description", "Boss wave") } },
            { "quest_tags", new List<object>() },
        };
    }

    [Fact]
    public void ParseDictionariesFillsDefinitionsByIdAndSkipsMissingOptionalGroup()
    {
        var content = new ContentWithOptional();
        Parsing.ParseDictionaries(content, Data(), new CMSReferenceCache());

        StarMapSettings settings = content.StarMapSettings["default"];
        Assert.Equal("default", settings.Id);
        // The double 2.5 and the long 3 both land as floats. The nested
        // "clue_node_distance_from_player" object fills ClueNodeTargetDistanceFromPlayer, a field
        // whose name differs from its key.
        Assert.Equal(2.5f, settings.HorizontalSpacing);
        Assert.Equal(3f, settings.VerticalSpacing);
        Assert.Equal(7, settings.MaxRadarRadius);
        Assert.Equal(2, settings.ClueNodeTargetDistanceFromPlayer.Min);
        Assert.Equal(5, settings.ClueNodeTargetDistanceFromPlayer.Max);
        // The long 100 is read as the float 100 through the base-stats lookup.
        Assert.Equal(100f, ShipBattleShipBaseStatsUtils.GetBaseStatsForID(content.ShipBaseStats, "health"));
        Assert.Equal("Speed", content.ShipBaseStats["speed"].Name);
        Assert.Equal("Boss wave", content.BlueprintTags["boss"].Description);
        // An empty list gives an empty but non-null dictionary, whereas the absent optional group
        // leaves its field null.
        Assert.Empty(content.QuestTags);
        Assert.Null(content.Optional);

        var optional = new Dictionary<string, OptionalGroup>();
        // Parsing a single dictionary whose group is absent leaves it empty without throwing.
        Parsing.ParseDictionary(optional, Data(), new CMSReferenceCache());
        Assert.Empty(optional);
    }

    [Fact]
    public void ParseDictionariesSkipsAMissingOrNonListRequiredGroupAndParsesTheRest()
    {
        var data = Data();
        // One group is removed, and quest_tags becomes a dictionary instead of a list. Both fields
        // stay null while the remaining groups still parse.
        data.Remove("star_map_settings");
        data["quest_tags"] = new Dictionary<string, object> { { "boss", Group("boss") } };
        var content = new Content();

        Parsing.ParseDictionaries(content, data, new CMSReferenceCache());

        Assert.Null(content.StarMapSettings);
        Assert.Null(content.QuestTags);
        Assert.Equal("Boss wave", content.BlueprintTags["boss"].Description);
    }

    [Fact]
    public void EnumStringsMatchWithOrWithoutUnderscoresAndUnknownGivesTheFirstValue()
    {
        // Snake-case strings match enum members with the underscores dropped, and case is ignored
        // ("Taunt"). An unknown string gives the first declared value, which the test expects to
        // be AttackBuff.
        var parsed = (StatusEffectFamilyType[])Parsing.ParseArrayNonGeneric(typeof(StatusEffectFamilyType),
            new List<object> { "reload_speed_buff", "Taunt", "no_such_effect" }, new CMSReferenceCache());
        Assert.Equal(new[] { StatusEffectFamilyType.ReloadSpeedBuff, StatusEffectFamilyType.Taunt, StatusEffectFamilyType.AttackBuff }, parsed);

        var textures = (ShipTexture[])Parsing.ParseArrayNonGeneric(typeof(ShipTexture), new List<object> { "texture_001" }, new CMSReferenceCache());
        // A member whose own name has underscores, texture_001, is matched as written.
        Assert.Equal(ShipTexture.texture_001, textures[0]);
    }

    [Fact]
    public void MissingBaseStatFallsBackToOne()
    {
        // Looking up a stat that is missing from an empty set returns 1.0f rather than failing.
        Assert.Equal(1.0f, ShipBattleShipBaseStatsUtils.GetBaseStatsForID(new ShipBaseStatsData(), "armour"));
    }
}
