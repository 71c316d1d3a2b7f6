/*
 * Lists what completing a quest grants, loaded under "quest_rewards": three currency amounts, plus
 * reference arrays of crew, ships, evolution items, XP items, and normal and golden schematics.
 * Quest.Rewards points at one of these records, and QuestRewardsData stores them by string key.
 */
using Rennelor.Tools;
using System.Collections.Generic;

namespace CMS
{
    [CMSKey("quest_rewards")]
    public class QuestRewards : CMSDataGroup
    {
        [CMSField("hard_currency")]
        public int HardCurrency { get; private set; }

        [CMSField("soft_currency")]
        public int SoftCurrency { get; private set; }

        [CMSField("loot_save_currency")]
        public int LootSaveCurrency { get; private set; }

        [CMSField("crew")]
        [CMSReference]
        public CrewMemberDefinition[] Crew { get; private set; }

        [CMSField("ships")]
        [CMSReference]
        public PlayerShip[] Ships { get; private set; }

        [CMSField("evolution_items")]
        [CMSReference]
        public EvolutionItem[] EvolutionItems { get; private set; }

        [CMSField("xp_items")]
        [CMSReference]
        public XpItem[] XpItems { get; private set; }

        [CMSField("schematics")]
        [CMSReference]
        public ShipSchematic[] ShipSchematics { get; private set; }

        /// <summary>
        /// Golden schematics use the same ShipSchematic type as ShipSchematics and are told apart
        /// only by which array holds them.
        /// </summary>
        [CMSField("golden_schematics")]
        [CMSReference]
        public ShipSchematic[] GoldenShipSchematics { get; private set; }
    }

    public class QuestRewardsData : System.Collections.Generic.Dictionary<string, QuestRewards> { }
}
