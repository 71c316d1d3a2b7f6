/*
 * Models a player's ship, joining server response data with a content definition looked up by
 * CmsId in the main controller's CMS data. The stat properties recompute on every read from three
 * inputs: the definition, a global base-stat factor and the highest unbroken upgrade level for
 * that stat. Update rebuilds upgrades, rarity level and abilities from a ShipResponse, and the
 * public constructor calls it so that Health starts at MaxHealth. Cargo slots and abilities build
 * up from rarity pathway entries up to the current rarity level.
 */
using System;
using System.Collections.Generic;
using BountyStars.Api.State.Ships.Responses;
using CMS;
using Rennelor;
using UnityEngine;

namespace BountyStars.UserModel
{
    public class Ship
    {
        public string Id;
        public string CmsId;
        public float Health;
        public List<ShipAbility> Abilities;
        public bool IsMothership;
        public Dictionary<int, ShipUpgrade> Upgrades { get; set; }

        public PlayerShip CmsDef;
        int _rarityUpgradeLevel;
        public int RarityUpgradeLevel
        {
            // A stored value of zero or below reads as 1, so a ship with no rarity upgrades is
            // level 1 and pathway index 0 belongs to level 2.
            get { if (_rarityUpgradeLevel > 0) return _rarityUpgradeLevel; return 1; }
            private set { _rarityUpgradeLevel = value; }
        }

        public enum StatTypes
        {
            Armour,
            Engine,
            Thrusters,
            Weapons
        };

        public float MaxHealth
        {
            get
            {
                ShipBaseStatsData baseStats = MonoBehaviourSingleton<MainController>.Instance.CMSData.ShipBaseStatsData;
                float baseStat = ShipBattleShipBaseStatsUtils.GetBaseStatsForID(baseStats, "base_health");

                // The armour level is at least 1, so the bonus applies at least once. For example,
                // health 10, base factor 1.5, armour level 3 and bonus 2 give 15 + 6 = 21.
                return CmsDef.Health * baseStat + GetUpgradeLevelForType(StatTypes.Armour) * CmsDef.UpgradeHealthBonus;
            }
        }

        public float MaxSpeed
        {
            get
            {
                ShipBaseStatsData baseStats = MonoBehaviourSingleton<MainController>.Instance.CMSData.ShipBaseStatsData;
                float baseStat = ShipBattleShipBaseStatsUtils.GetBaseStatsForID(baseStats, "base_max_speed");

                return CmsDef.MaxSpeed * baseStat + GetUpgradeLevelForType(StatTypes.Engine) * CmsDef.UpgradeSpeedBonus;
            }
        }

        public float MaxTurningSpeed
        {
            get
            {
                ShipBaseStatsData baseStats = MonoBehaviourSingleton<MainController>.Instance.CMSData.ShipBaseStatsData;
                float baseStat = ShipBattleShipBaseStatsUtils.GetBaseStatsForID(baseStats, "base_turning_speed");

                return CmsDef.TurningSpeed * baseStat + GetUpgradeLevelForType(StatTypes.Thrusters) * CmsDef.UpgradeTurningSpeedBonus;
            }
        }
        
        /// <summary>
        /// This is the same sum as MaxTurningSpeed but without the base_turning_speed factor.
        /// </summary>
        public float MaxTurningSpeedMultiplier
        {
            get
            {
                return CmsDef.TurningSpeed + GetUpgradeLevelForType(StatTypes.Thrusters) * CmsDef.UpgradeTurningSpeedBonus;
            }
        }

        public float MaxDamage
        {
            get
            {
                ShipBaseStatsData baseStats = MonoBehaviourSingleton<MainController>.Instance.CMSData.ShipBaseStatsData;
                float baseStat = ShipBattleShipBaseStatsUtils.GetBaseStatsForID(baseStats, "base_projectile_damage");

                return CmsDef.Gun.ProjectileDamage * baseStat + GetUpgradeLevelForType(StatTypes.Weapons) * CmsDef.UpgradeDamageBonus;
            }
        }

        /// <summary>
        /// Walks keys 2, 3, … while they are present and returns the last key whose entry for this
        /// stat is non-null. It stops at the first null entry or missing key. With entries 2 and 3
        /// set and 4 null, the result is 3; with keys 2 and 4 only, it is at most 2; with no key 2,
        /// it is 1.
        /// </summary>
        public int GetUpgradeLevelForType(StatTypes type)
        {
            int level = 1;

            for(int i = 2; Upgrades.ContainsKey(i); i++)
            {
                switch (type)
                {
                    case StatTypes.Armour:
                        if (Upgrades[i].Armour == null)
                            return level;
                        else
                            level = i;
                        break;
                    case StatTypes.Engine:
                        if (Upgrades[i].Engine == null)
                            return level;
                        else
                            level = i;
                        break;
                    case StatTypes.Thrusters:
                        if (Upgrades[i].Thrusters == null)
                            return level;
                        else
                            level = i;
                        break;
                    case StatTypes.Weapons:
                        if (Upgrades[i].Weapons == null)
                            return level;
                        else
                            level = i;
                        break;
                }
            }

            return level;
        }

        public int CargoSlots { get { return CmsDef.CargoSlots + GetExtraCargoSlotsUpToCurrentRarityLevel(); } }

        int GetExtraCargoSlotsUpToCurrentRarityLevel()
        {
            int extraSlots = 0;
            // Adds CargoSpace from pathway indexes 0 through RarityUpgradeLevel - 2, stopping
            // early at a null entry or null UpgradeEntry. Level 3 sums indexes 0 and 1, and level
            // 1 adds nothing.
            for (int rarityLevel = 2; RarityUpgradeLevel > 1 && rarityLevel <= RarityUpgradeLevel && CmsDef.RarityUpgradePathway[rarityLevel - 2] != null && CmsDef.RarityUpgradePathway[rarityLevel - 2].UpgradeEntry != null; rarityLevel++)
            {
                extraSlots += CmsDef.RarityUpgradePathway[rarityLevel - 2].UpgradeEntry.CargoSpace;
            }
            return extraSlots;
        }

        /// <summary>
        /// Here _rarityUpgradeLevel is still 0, so abilities come from level 1. Health takes the
        /// definition value directly rather than MaxHealth, and upgrades stay empty.
        /// </summary>
        private Ship(string id, string cmsId)
        {
            Id = id;
            CmsId = cmsId;
            CmsDef = MonoBehaviourSingleton<MainController>.Instance.CMSData.PlayerShipsData[cmsId];
            Health = CmsDef.Health;
            Abilities = GetShipAbilitiesForRarity(RarityUpgradeLevel);
            Upgrades = new Dictionary<int, ShipUpgrade>();
            IsMothership = false;
        }

        public static Ship GenerateDummyShip(string id, string cmsId)
        {
            return new Ship(id, cmsId);
        }


        public Ship(ShipResponse data, bool isMotherShip = false)
        {
            // isNew is true only on this path, so Health is set to MaxHealth here; later Update
            // calls keep the current Health.
            Update(data, isMotherShip, true);
        }

        public void Update(ShipResponse data, bool isMotherShip = false, bool isNew = false) 
        {
            Id = data.InstanceId;
            CmsId = data.ContentId;
            // CmsDef must be set before abilities and MaxHealth are derived below, because both
            // read it.
            CmsDef = MonoBehaviourSingleton<MainController>.Instance.CMSData.PlayerShipsData[CmsId];

            IsMothership = isMotherShip;

            // The upgrades are replaced, not merged, and keys are copied as they are. Thruster and
            // Weapon map onto Thrusters and Weapons.
            Upgrades = new Dictionary<int, ShipUpgrade>(data.Upgrades.Count);
            foreach (KeyValuePair<int, ShipUpgradeLevelResponse> pair in data.Upgrades)
            {
                Upgrades.Add(pair.Key, new ShipUpgrade
                {
                    Armour = pair.Value.Armour,
                    Engine = pair.Value.Engine,
                    Thrusters = pair.Value.Thruster,
                    Weapons = pair.Value.Weapon    
                });
            }

            // This must be set before abilities are rebuilt, and Upgrades before MaxHealth is
            // read, or the stale values would be used.
            RarityUpgradeLevel = data.RarityUpgradeLevel;
            Abilities = GetShipAbilitiesForRarity(RarityUpgradeLevel);

            if (isNew) Health = MaxHealth;
        }

        public float GetDamageTaken()
        {
            // This is relative to the current MaxHealth, so an upgrade applied through Update
            // changes the result without any change to Health.
            return MaxHealth - Health;
        }

        public bool IsAlive()
        {
            return Health > 0;
        }

        public List<ShipAbility> GetShipAbilitiesForRarity(int rarity)
        {
            List<ShipAbility> abilities = new List<ShipAbility>();
            abilities.Add(CmsDef.Ability);

            // Valid rarities run from 1 to pathway length + 1. Outside that range it logs a
            // warning and returns only the base ability.
            if (rarity <= 0 || rarity > CmsDef.RarityUpgradePathway.Length + 1)
            {
                Debug.LogWarning(string.Format("Trying to retrieve abilities for rarity index out of range. Ship: {0}; Rarity: {1}", CmsDef.Name, rarity));
                return abilities;
            }

            // Rarity r applies pathway entries 0 to r - 2 in order. An ability with
            // ReplacesAbility overwrites each list element equal to the replaced one and is
            // dropped if none matches; any other ability is appended. For example, base A, entry 0
            // B replacing A and entry 1 C give [B, C] at rarity 3.
            for (int i = 0; i < rarity - 1; ++i)
            {
                ShipAbility ability = CmsDef.RarityUpgradePathway[i].UpgradeEntry.AbilityRef;
                if (ability == null) continue;

                if (ability.ReplacesAbility != null)
                {
                    for (int j = 0; j < abilities.Count; ++j)
                    {
                        if (abilities[j] == ability.ReplacesAbility)
                            abilities[j] = ability;
                    }
                }
                else
                {
                    abilities.Add(ability);
                }
            }

            return abilities;
        }
    }
}
