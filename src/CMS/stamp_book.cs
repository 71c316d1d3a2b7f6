/*
 * Defines a stamp book record and a string-keyed dictionary of them; each book holds a title, a
 * start and end date, a wait length and an array of reward entries. Each reward entry carries a
 * RewardTypeEnum, currency amounts that default to 0, and arrays of referenced records that
 * default to null.
 */
using System;
using System.Collections.Generic;
using Rennelor.Tools;

namespace CMS
{
    public class StampBooksData : Dictionary<string, StampBook> { }
    [CMSKey("stamp_books", false)]
    public class StampBook : CMSDataGroup
    {
        [CMSField("title")]
        public string Title { get; private set; }
        [CMSField("start_date")]
        public DateTime StartDate { get; private set; }
        [CMSField("end_date")]
        public DateTime EndDate { get; private set; }
        [CMSField("wait_length")]
        public int WaitLength { get; private set; }
        /// <summary>
        /// Unlike the reward arrays below, this field has no CMSReference attribute; its entries
        /// are StampBookRewards collections.
        /// </summary>
        [CMSField("rewards")]
        public StampBookRewards[] Rewards { get; private set; }
    }

    public class StampBookRewards : CMSDataCollection
    {
		public enum RewardTypeEnum {
			RandomPool,
			SetReward
		}
        [CMSField("reward_type")]
        public RewardTypeEnum RewardType { get; private set; }
        [CMSField("hard_currency")]
        [CMSDefault(0)]
        public int HardCurrency { get; private set; }
        [CMSField("soft_currency")]
        [CMSDefault(0)]
        public int SoftCurrency { get; private set; }
        [CMSField("loot_save_currency")]
        [CMSDefault(0)]
        public int LootSaveCurrency { get; private set; }
        /// <summary>
        /// These arrays default to null, not to empty, so code reading a reward must handle a null
        /// array for any kind the reward does not set.
        /// </summary>
        [CMSField("crew")]
        [CMSDefault(null)]
        [CMSReference(false)]
        public CrewMemberDefinition[] Crew { get; private set; }
        [CMSField("ships")]
        [CMSDefault(null)]
        [CMSReference(false)]
        public PlayerShip[] Ships { get; private set; }
        [CMSField("evolution_items")]
        [CMSDefault(null)]
        [CMSReference(false)]
        public EvolutionItem[] EvolutionItems { get; private set; }
        [CMSField("xp_items")]
        [CMSDefault(null)]
        [CMSReference(false)]
        public XpItem[] XpItems { get; private set; }
        [CMSField("schematics")]
        [CMSDefault(null)]
        [CMSReference(false)]
        public ShipSchematic[] ShipSchematics { get; private set; }
        /// <summary>
        /// Golden schematics are kept apart from ordinary schematics, though both hold
        /// ShipSchematic records, which also carry their own IsGolden flag.
        /// </summary>
        [CMSField("golden_schematics")]
        [CMSDefault(null)]
        [CMSReference(false)]
        public ShipSchematic[] GoldenShipSchematics { get; private set; }
    }
}
