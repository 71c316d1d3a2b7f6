/*
 * Holds the parameters of one quest objective as read-only properties, each tagged with the
 * CMSField key it is read from. The ObjectiveType value decides which of the other properties
 * matter, and QuestObjective.GetCount reads several of them as target counts. Setters are private,
 * so code outside the class cannot change a loaded definition. Every property except ObjectiveType
 * also carries CMSDefault, properties that point at other content records carry
 * CMSReference(true), and Operator is the only property routed through a custom parse function.
 */
using Rennelor.Tools;

namespace CMS
{
    public class ObjectiveDefinition : CMSDataCollection
    {
        /// <summary>
        /// Selects which other properties apply; for example GetCount in QuestObjective reads
        /// EnemyShipsDestroyed only when this is DestroyShips.
        /// </summary>
        [CMSField("objective")]
        public QuestObjective.ObjectiveType ObjectiveType { get; private set; }

        [CMSDefault]
        [CMSField("bounty_rank")]
        public int BountyRank { get; private set; }

        [CMSDefault]
        [CMSField("campaign_currency")]
        public int CampaignCurrency { get; private set; }

        public enum WinConditionEnum
        {
            Win,
            Lose,
            Either,
        }

        [CMSDefault]
        [CMSField("win_condition")]
        public WinConditionEnum WinCondition { get; private set; }

        public enum OperatorEnum
        {
            Exactly,
            GreaterThan,
            LessThan,
            GreaterThanOrEqualTo,
            LessThanOrEqualTo,
        }

        /// <summary>
        /// The parse function is named with nameof, so renaming ParseOperatorEnum also updates this
        /// attribute.
        /// </summary>
        [CMSParseFunction(nameof(ParseOperatorEnum))]
        [CMSDefault]
        [CMSField("operator")]
        public OperatorEnum Operator { get; private set; }

        /// <summary>
        /// Maps the raw operator string to OperatorEnum and returns it boxed as object. Matching is
        /// exact and case-sensitive: "gt" gives GreaterThan, but "GT", an empty string or any
        /// unknown code matches no case and yields Exactly. A null input also yields Exactly, while
        /// a non-string input throws InvalidCastException at the cast.
        /// </summary>
        public static object ParseOperatorEnum(object data)
        {
            var str = (string)data;

            // Starting at Exactly makes it the fallback for every string that no case matches.
            OperatorEnum op = OperatorEnum.Exactly;
            switch (str)
            {
                // Both "e" and "ee" are accepted spellings of Exactly.
                case "e":
                case "ee":
                    op = OperatorEnum.Exactly;
                    break;
                case "gt":
                    op = OperatorEnum.GreaterThan;
                    break;
                case "lt":
                    op = OperatorEnum.LessThan;
                    break;
                case "gte":
                    op = OperatorEnum.GreaterThanOrEqualTo;
                    break;
                case "lte":
                    op = OperatorEnum.LessThanOrEqualTo;
                    break;
            }
            return op;

        }



        [CMSDefault]
        [CMSField("crew_count")]
        public int CrewCount { get; private set; }

        [CMSDefault]
        [CMSField("intel_qty")]
        public int IntelQty { get; private set; }

        /// <summary>
        /// References to other content records, whether single like Faction or arrays like
        /// CrewClassPool below, carry CMSReference(true).
        /// </summary>
        [CMSReference(true)]
        [CMSDefault]
        [CMSField("crew_faction")]
        public Faction CrewFaction { get; private set; }

        [CMSReference(true)]
        [CMSDefault]
        [CMSField("crew_race")]
        public Race CrewRace { get; private set; }

        [CMSReference(true)]
        [CMSDefault]
        [CMSField("crew_class_pool")]
        public CrewClass[] CrewClassPool { get; private set; }

        [CMSDefault]
        [CMSField("crew_level")]
        public int CrewLevel { get; private set; }

        /// <summary>
        /// A specific item and the separate AnyCrewBattleItem flag are stored side by side; ship
        /// battle items below use the same pairing.
        /// </summary>
        [CMSReference(true)]
        [CMSDefault]
        [CMSField("item_crewbattle_id")]
        public CrewBattleConsumable CrewBattleItem { get; private set; }

        [CMSDefault]
        [CMSField("item_crewbattle_any")]
        public bool AnyCrewBattleItem { get; private set; }


        [CMSReference(true)]
        [CMSDefault]
        [CMSField("item_shipbattle_id")]
        public ShipBattleWeapons ShipBattleItem { get; private set; }

        [CMSDefault]
        [CMSField("item_shipbattle_any")]
        public bool AnyShipBattleItem { get; private set; }

        [CMSReference(true)]
        [CMSDefault]
        [CMSField("item_xp_pool")]
        public XpItem[] XPItemPool { get; private set; }

        [CMSReference(true)]
        [CMSDefault]
        [CMSField("item_evo_pool")]
        public EvolutionItem[] EvoItemPool { get; private set; }

        /// <summary>
        /// This is the count GetCount returns for all four ObtainItem objective types.
        /// </summary>
        [CMSDefault]
        [CMSField("item_count")]
        public int ItemCount { get; private set; }

        /// <summary>
        /// This is the count GetCount returns for SpendSoftCurrency.
        /// </summary>
        [CMSDefault]
        [CMSField("soft_currency_target")]
        public int SoftCurrencyTarget { get; private set; }

        [CMSReference(true)]
        [CMSDefault]
        [CMSField("player_ship_id")]
        public PlayerShip PlayerShip { get; private set; }

        [CMSReference(true)]
        [CMSDefault]
        [CMSField("player_ship_pool")]
        public PlayerShip[] PlayerShipPool { get; private set; }

        [CMSReference(true)]
        [CMSDefault]
        [CMSField("schematic_pool")]
        public ShipSchematic[] SchematicPool { get; private set; }

        [CMSDefault]
        [CMSField("upgrade_ability_level")]
        public int UpgradeAbilityLevel { get; private set; }

        [CMSDefault]
        [CMSField("upgrade_ability_id")]
        [CMSReference(true)]
        public ShipAbility ShipAbility { get; private set; }

        public enum NodeTypeEnum
        {
            Clue,
            HelpfulChoice,
            HelpfulFlavour,
            NeutralChoice,
            NeutralFlavour,
            Shop,
            UnhelpfulChoice,
            UnhelpfulFlavour,
            Any
        }

        [CMSDefault]
        [CMSField("node_type")]
        public NodeTypeEnum NodeType { get; private set; }

        [CMSReference(true)]
        [CMSDefault]
        [CMSField("sector_id")]
        public Sector Sector { get; private set; }

        [CMSDefault]
        [CMSField("ship_count")]
        public int ShipCount { get; private set; }

        [CMSDefault]
        [CMSField("bounty_streak")]
        public int BountyStreak { get; private set; }

        /// <summary>
        /// EnemyCrewDefeated, EnemyShipsDestroyed and SkillTestCount are the counts GetCount
        /// returns for DefeatEnemies, DestroyShips and PassFailSkillTests respectively.
        /// </summary>
        [CMSDefault]
        [CMSField("enemy_crew_defeated")]
        public int EnemyCrewDefeated { get; private set; }

        [CMSDefault]
        [CMSField("is_single_bounty")]
        public bool IsSingleBounty { get; private set; }

        [CMSReference(true)]
        [CMSDefault]
        [CMSField("enemy_crew_faction")]
        public Faction EnemyCrewFaction { get; private set; }



        [CMSDefault]
        [CMSField("enemy_ships_destroyed")]
        public int EnemyShipsDestroyed { get; private set; }

        [CMSReference(true)]
        [CMSDefault]
        [CMSField("enemy_ships_faction")]
        public Faction EnemyShipFaction { get; private set; }


        [CMSReference(true)]
        [CMSDefault]
        [CMSField("crew_skill")]
        public CrewSkill CrewSkill { get; private set; }

        [CMSDefault]
        [CMSField("skill_test_count")]
        public int SkillTestCount { get; private set; }

        public enum SkillResultEnum
        {
            Pass,
            Fail
        }

        [CMSDefault]
        [CMSField("skill_result")]
        public SkillResultEnum SkillResult { get; private set; }


        [CMSDefault]
        [CMSField("is_team_skill_roll")]
        public bool IsTeamSkillRoll { get; private set; }

        [CMSDefault]
        [CMSField("is_streak")]
        public bool IsStreak { get; private set; }

        [CMSReference(true)]
        [CMSDefault]
        [CMSField("tag")]
        public QuestTag QuestTag { get; private set; }

        [CMSReference(true)]
        [CMSDefault]
        [CMSField("species_pool")]
        public Species[] SpeciesPool { get; private set; }


        /// <summary>
        /// BattleCount is shared by FightBountyBattle, FightCrewBattle and FightShipBattle in
        /// GetCount.
        /// </summary>
        [CMSDefault]
        [CMSField("battle_count")]
        public int BattleCount { get; private set; }

    }
}
