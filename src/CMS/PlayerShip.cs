using System.Collections.Generic;
using Rennelor.Tools;

namespace CMS
{
    public class PlayerShipsData : Dictionary<string, PlayerShip> { }

    /// <summary>
    /// A ship the player can own. The stats are multiplied by the base stats of the same name;
    /// each upgrade level adds its bonus.
    /// </summary>
    [CMSKey("player_ships")]
    public class PlayerShip : CMSDataGroup
    {
        [CMSField("name")]
        public string Name { get; private set; }

        [CMSField("icon")]
        public ObsatiaAssetDefinition Icon { get; private set; }

        [CMSField("health")]
        public float Health { get; private set; }

        [CMSField("max_speed")]
        public float MaxSpeed { get; private set; }

        [CMSField("turning_speed")]
        public float TurningSpeed { get; private set; }

        [CMSField("cargo_slots")]
        public int CargoSlots { get; private set; }

        [CMSField("gun")]
        [CMSReference]
        public ShipBattleWeapons Gun { get; private set; }

        [CMSField("ability")]
        [CMSReference]
        public ShipAbility Ability { get; private set; }

        [CMSField("upgrade_health_bonus")]
        public float UpgradeHealthBonus { get; private set; }

        [CMSField("upgrade_speed_bonus")]
        public float UpgradeSpeedBonus { get; private set; }

        [CMSField("upgrade_turning_speed_bonus")]
        public float UpgradeTurningSpeedBonus { get; private set; }

        [CMSField("upgrade_damage_bonus")]
        public float UpgradeDamageBonus { get; private set; }

        /// <summary>
        /// Entry 0 is the upgrade to rarity 2, entry 1 to rarity 3, and so on.
        /// </summary>
        [CMSField("rarity_upgrade_pathway")]
        public RarityUpgradePathway[] RarityUpgradePathway { get; private set; }

        /// <summary>
        /// One cost per pathway entry, at the same index.
        /// </summary>
        [CMSField("schematic_upgrade_costs")]
        public SchematicUpgradeCost[] SchematicUpgradeCosts { get; private set; }
    }

    public class RarityUpgradePathway : CMSDataCollection
    {
        [CMSField("upgrade_entry")]
        public UpgradeEntry UpgradeEntry { get; private set; }
    }

    /// <summary>
    /// An upgrade either grants an ability or, when it names none, extra cargo space.
    /// </summary>
    public class UpgradeEntry : CMSDataCollection
    {
        [CMSField("rarity_level")]
        public int RarityLevel { get; private set; }

        [CMSField("soft_currency_cost")]
        public int SoftCurrencyCost { get; private set; }

        [CMSField("ability")]
        [CMSReference]
        public ShipAbility AbilityRef { get; private set; }

        [CMSField("cargo_space")]
        public int CargoSpace { get; private set; }
    }

    public class SchematicUpgradeCost : CMSDataCollection
    {
        [CMSField("soft_currency_cost")]
        public int SoftCurrencyCost { get; private set; }
    }
}
