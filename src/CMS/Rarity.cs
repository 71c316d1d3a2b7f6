/*
 * Holds the numbers for one rarity tier under the "rarity" key. These are a star count, float
 * multipliers and per-level increases for crew stats, costs and sales, and a table of per-skill
 * values. GetValueForCrewSkill is the only logic here and reads that table. RarityData stores
 * tiers by string key.
 */
using Rennelor.Tools;

namespace CMS
{
    [CMSKey("rarity")]
    public class Rarity : CMSDataGroup
    {
        [CMSField("name")]
        public string Name { get; private set; }

        [CMSField("number_of_stars")]
        public int NumberOfStars { get; private set; }

        [CMSField("crew_attack_multiplier")]
        public float CrewAttackMultiplier { get; private set; }

        [CMSField("crew_attack_increase_per_level")]
        public float CrewAttackIncreasePerLevel { get; private set; }

        [CMSField("crew_health_multiplier")]
        public float CrewHealthMultiplier { get; private set; }

        [CMSField("crew_health_increase_per_level")]
        public float CrewHealthIncreasePerLevel { get; private set; }

        [CMSField("crew_max_level_multiplier")]
        public float CrewMaxLevelMultiplier { get; private set; }

        [CMSField("crew_reload_speed")]
        public float CrewReloadSpeedMultiplier { get; private set; }

        [CMSField("crew_skill_multipliers")]
        public CrewSkillDefinition[] CrewSkillMultipliers { get; private set; }

        [CMSField("crew_xp_multiplier")]
        public float CrewXpMultiplier { get; private set; }

        [CMSField("dynamic_rarity_weighting_increase")]
        public float DynamicRarityWeightingIncrease { get; private set; }

        [CMSField("evolution_cost_multiplier")]
        public float EvolutionCostMultiplier { get; private set; }

        [CMSField("crew_fusion_xp_multiplier")]
        public float CrewFusionXPMultiplier { get; private set; }

        [CMSField("xpitem_fusion_sc_multiplier")]
        public float XpItemFusionScMultiplier { get; private set; }

        [CMSField("cc_sale")]
        public float CcSale { get; private set; }

        /// <summary>
        /// Scans CrewSkillMultipliers in order and returns the Value of the first entry whose
        /// Skill.Id equals skill.Id, so any later duplicate entry for the same skill is never
        /// reached. When no entry matches, including when the array is empty, it throws
        /// KeyNotFoundException instead of returning a default. A null array throws when the
        /// foreach starts.
        /// </summary>
        public float GetValueForCrewSkill(CrewSkill skill)
        {
            foreach (CrewSkillDefinition skillMultiplier in CrewSkillMultipliers)
            {
                if (skillMultiplier.Skill.Id == skill.Id)
                {
                    return skillMultiplier.Value;
                }
            }

            throw new System.Collections.Generic.KeyNotFoundException();
        }
    }

    public class RarityData : System.Collections.Generic.Dictionary<string, Rarity> { }
}
