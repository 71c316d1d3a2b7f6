/*
 * Builds the whole content model in one constructor pass. Parsing.ParseDictionaries fills the
 * dictionary fields, ParseSettings fills each settings object from the entry named by its CMSKey,
 * and only then does Parsing.CrossReferenceAll resolve references through the one
 * CMSReferenceCache they all share. Cross-referencing comes last so that every group and settings
 * object is already in the cache when links are resolved. Other code, such as BountyVisuals, reads
 * these fields through MainController.Instance.CMSData.
 */
using System.Collections.Generic;
using CMS.Shop;
using Rennelor.Tools;

namespace CMS
{
    /// <summary>
    /// The game's whole content, parsed from the CMS dictionary: one dictionary per group, keyed
    /// by id, the single settings objects and the string tables. References between definitions
    /// are resolved once everything is parsed.
    /// </summary>
    public class CMSData
    {
        #region Groups read by the game

        /// <summary>
        /// A #region is only a grouping for readers and has no effect on what is compiled or
        /// parsed.
        /// </summary>
        public CrewMemberDefinitionData CrewMemberDefinitionData;
        public PlayerShipsData PlayerShipsData;
        public ShipBaseStatsData ShipBaseStatsData;
        public ShipSchematicData ShipSchematicData;
        public ShipBattleBlueprintsData ShipBattleBlueprintsData;
        public XpItemData XpItemData;
        public EvolutionItemData EvolutionItemData;
        public RarityData RarityData;
        public StarterPackData StarterPackData;
        public StampBooksData StampBooksData;
        public QuestData QuestData;
        public QuestObjectivesData QuestObjectivesData;
        public PointsOfInterestData PointsOfInterestData;
        public EventShopData EventShopData;
        public ThemesData ThemesData;
        public ClueNodesData ClueNodesData;
        public ZonesData ZonesData;
        public KillSwitchData KillSwitchData;
        /// <summary>
        /// Keyed by id, not by level, so BountyRankUtils.FindBountyRankForBountyRankLevel finds a
        /// level by scanning the values and returns null when none matches.
        /// </summary>
        public BountyRanksData BountyRanksData;
        public BountyCrimesData BountyCrimesData;
        public CrewBattleAbilitiesData CrewBattleAbilitiesData;

        #endregion

        #region Groups that definitions refer to

        public SectorsData SectorsData;
        public FactionsData FactionsData;
        public RaceData RaceData;
        /// <summary>
        /// BountyVisuals.CreateFromResponse indexes this by the appearance's SpeciesId to choose
        /// the rig and the part groups.
        /// </summary>
        public SpeciesData SpeciesData;
        public CrewClassesData CrewClassesData;
        public CrewSkillsData CrewSkillsData;
        public CrewBattleAmmoTypesData CrewBattleAmmoTypesData;
        public CrewBattleConsumablesData CrewBattleConsumablesData;
        public CrewBattleBlueprintsData CrewBattleBlueprintsData;
        public CrewBattleEnemyDropRatesData CrewBattleEnemyDropRatesData;
        public ShipAbilitiesData ShipAbilitiesData;
        public ShipBattleWeaponsData ShipBattleWeaponsData;
        public ShipBattleBlueprintTagsData ShipBattleBlueprintTagsData;
        public BattleTypesData BattleTypesData;
        public ShipBattleEnemyDropRatesData ShipBattleEnemyDropRatesData;
        public ShipBattleEnvironmentsData ShipBattleEnvironmentsData;
        public ItemPoolsData ItemPoolsData;
        public EventSkillRollSettingsData EventSkillRollSettingsData;
        public TemporaryCrewData TemporaryCrewData;
        public QuestRewardsData QuestRewardsData;
        public QuestTagsData QuestTagsData;
        public StarterPackImageData StarterPackImageData;
        public CharacterRigsData CharacterRigsData;
        public CharacterPartsGroupsData CharacterPartsGroupsData;
        public CharacterPartsData CharacterPartsData;
        public CharacterBodiesData CharacterBodiesData;
        public ProcGenAssetBundleData ProcGenAssetBundleData;
        public CampaignSystemsData CampaignSystemsData;
        public CharactersData CharactersData;
        public CrewWeaponsData CrewWeaponsData;

        #endregion

        #region Settings

        /// <summary>
        /// Each settings field is assigned by its own ParseSettings call in the constructor, after
        /// the dictionaries, so a new settings field needs a matching call there.
        /// </summary>
        public RateMyAppSettings RateMyAppSettings;
        public StarMapSettings StarMapSettings;
        public ShipBattleSettings ShipBattleSettings;
        public CampaignSettings CampaignSettings;
        public GachaSettings GachaSettings;
        public NewsFeedSettings NewsFeedSettings;
        public LeaderboardsSettings LeaderboardsSettings;
        public MetagameEventSettings MetagameEventSettings;
        /// <summary>
        /// Parsed as settings, not as a dictionary: its CMSKey names one object that holds all
        /// three name arrays.
        /// </summary>
        public BountyNames BountyNames;

        #endregion

        #region String tables

        /// <summary>
        /// The attribute, not the field name, gives the entry to read, here sector_descriptions, as
        /// plain id-to-text pairs.
        /// </summary>
        [CMSStringDictionary("sector_descriptions")]
        public Dictionary<string, string> SectorDescriptions;

        #endregion

        public CMSData(Dictionary<string, object> data)
        {
            // One cache spans the whole parse, so dictionaries and settings register into the same
            // store that CrossReferenceAll later reads.
            CMSReferenceCache referenceCache = new CMSReferenceCache();

            Parsing.ParseDictionaries(this, data, referenceCache);

            // Every settings parse comes after ParseDictionaries and before CrossReferenceAll, so
            // its references are resolved in the same final pass.
            RateMyAppSettings = ParseSettings<RateMyAppSettings>(data, referenceCache);
            StarMapSettings = ParseSettings<StarMapSettings>(data, referenceCache);
            ShipBattleSettings = ParseSettings<ShipBattleSettings>(data, referenceCache);
            CampaignSettings = ParseSettings<CampaignSettings>(data, referenceCache);
            GachaSettings = ParseSettings<GachaSettings>(data, referenceCache);
            NewsFeedSettings = ParseSettings<NewsFeedSettings>(data, referenceCache);
            LeaderboardsSettings = ParseSettings<LeaderboardsSettings>(data, referenceCache);
            MetagameEventSettings = ParseSettings<MetagameEventSettings>(data, referenceCache);
            BountyNames = ParseSettings<BountyNames>(data, referenceCache);

            // Runs last, so references from any group, settings included, can reach every parsed
            // definition.
            Parsing.CrossReferenceAll(this, referenceCache);
        }

        /// <summary>
        /// A settings group is one object under its CMSKey, not a list; a missing one throws, where
        /// a missing required list is logged and left out.
        /// </summary>
        private static T ParseSettings<T>(Dictionary<string, object> data, CMSReferenceCache referenceCache) where T : CMSDataGroup, new()
        {
            // T must carry a CMSKey, its own or one inherited, since the true flag also searches
            // base classes. With none, the array is empty and [0] throws IndexOutOfRangeException.
            CMSKey key = (CMSKey)typeof(T).GetCustomAttributes(typeof(CMSKey), true)[0];
            T settings;
            // key.Key is the entry's name, for example bounty_names for BountyNames; the parsed
            // object comes back through the out parameter.
            Parsing.ParseMap(out settings, data, referenceCache, key.Key);
            return settings;
        }

        #region Groups read by the hub

        /// <summary>
        /// Kept in its own region for the hub; like the other regions it only groups the field for
        /// readers.
        /// </summary>
        public LeaguesData LeaguesData;

        #endregion
    }
}
