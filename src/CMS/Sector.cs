/*
 * Holds a sector's content-managed settings and the random rolls that turn them into map content,
 * awarded crew and battle blueprints. Sector's own methods award crew in three steps. First, a
 * count is drawn from the count weightings. Then, for each crew member, a rarity is drawn with a
 * bonus kept in PlayerPrefs, and a pool member of that rarity is picked. SectorUtils is a set of
 * static helpers: it rolls intel rewards, builds zone and point-of-interest blueprints with their
 * event types and themes, and chooses crew and ship battle blueprints by filtering on battle
 * parameters and then weighting. Most rolls follow one pattern: sum the weights, scale
 * Random.value by the sum, and take the first entry whose running total reaches the roll.
 */
using System.Collections.Generic;
using System.Linq;
using Rennelor.Tools;
using StarMap;
using UnityEngine;
using CMS.Events;
using Rennelor.Tools.Assertions;
using Random = UnityEngine.Random;
using EventType = CMS.Events.EventType;

namespace CMS
{
    /// <summary>
    /// Besides its data, a sector carries the crew-award logic; the award methods below read
    /// AwardedCrewMemberPool, AwardedCrewCountWeightings and AwardedCrewRarityWeightings and write
    /// per-rarity bonuses to PlayerPrefs.
    /// </summary>
    [CMSKey("sectors")]
    public class Sector : CMSDataGroup
    {
        [CMSField("sector_name")]
        public string SectorName { get; private set; }

        /// <summary>
        /// The attribute names ParseStringGroup, which turns a list of entries into their
        /// "description" strings in list order.
        /// </summary>
        [CMSParseFunction("ParseStringGroup"), CMSStringGroupReference("sector_descriptions"), CMSField("descriptions")]
        public string[] Descriptions { get; private set; }

        [CMSField("visibility")]
        public float Visibility { get; private set; }

        /// <summary>
        /// Hex colour text; GetSectorColour converts it with Utils.HexToColor on every call rather
        /// than caching a Color.
        /// </summary>
        [CMSField("color")]
        public string HexColour { get; private set; }

        /// <summary>
        /// Together with IntelJumpPercentage and IntelVariance, this is read by
        /// SectorUtils.GetIntelRewardForJump, which shows a worked value.
        /// </summary>
        [CMSField("jumps_gained")]
        public int JumpsGained { get; private set; }

        [CMSField("intel_multiplier")]
        public float IntelMultiplier { get; private set; }

        /// <summary>
        /// Used as a divisor in the intel reward, so a smaller value gives more intel per jump
        /// gained: 0.25 turns 2 jumps into 8.
        /// </summary>
        [CMSField("intel_jump_percentage")]
        public float IntelJumpPercentage { get; private set; }

        /// <summary>
        /// Half-width of the random multiplier on the intel reward: 0.1 scales the reward by
        /// anything from 0.9 to 1.1.
        /// </summary>
        [CMSField("intel_variance")]
        public float IntelVariance { get; private set; }

        [CMSField("credits_gained")]
        public int CreditsGained { get; private set; }

        [CMSField("bounty_sc_reward")]
        public int BountyCoinReward { get; private set; }
        /// <summary>
        /// Each WeightingBounds yields a whole number in [Min, Max) through GetValueFromBounds or
        /// SectorUtils.GetValueFromBounds.
        /// </summary>
        [CMSField("bounty_distance_bounds")]
        public WeightingBounds BountyDistanceBounds { get; private set; }

        [CMSField("crew_battle_weighting")]
        public WeightingBounds CrewBattleBounds { get; private set; }

        [CMSField("ship_battle_weighting")]
        public WeightingBounds ShipBattleBounds { get; private set; }

        [CMSField("space_port_weighting")]
        public WeightingBounds SpacePortBounds { get; private set; }

        [CMSField("helpful_flavour_weighting")]
        public WeightingBounds HelpfulFlavorBounds { get; private set; }

        [CMSField("neutral_flavour_weighting")]
        public WeightingBounds NeutralFlavorBounds { get; private set; }

        [CMSField("unhelpful_flavour_weighting")]
        public WeightingBounds UnhelpfulFlavorBounds { get; private set; }

        [CMSField("helpful_choice_weighting")]
        public WeightingBounds HelpfulChoiceBounds { get; private set; }

        [CMSField("neutral_choice_weighting")]
        public WeightingBounds NeutralChoiceBounds { get; private set; }

        [CMSField("unhelpful_choice_weighting")]
        public WeightingBounds UnhelpfulChoiceBounds { get; private set; }

        [CMSField("zone_weightings")]
        public ZoneWeighting[] ZoneWeightings { get; private set; }

        [CMSField("point_of_interest_weightings")]
        public PointOfInterestWeighting[] PointOfInterestWeightings { get; private set; }

        /// <summary>
        /// Candidates for awarded crew. When this is empty, SelectRandomCrewMembersFromPool returns
        /// no crew without rolling at all.
        /// </summary>
        [CMSField("awarded_crew_member_pool")]
        [CMSReference(false)]
        public CrewMemberDefinition[] AwardedCrewMemberPool { get; private set; }

        /// <summary>
        /// Relative chances of each possible award size. Entries are weighed against their own sum,
        /// so only their ratios matter.
        /// </summary>
        [CMSField("awarded_crew_count_weightings")]
        public CountWeighting[] AwardedCrewCountWeightings { get; private set; }

        /// <summary>
        /// Base chances per rarity for each awarded crew member. Entries naming a rarity absent
        /// from the pool are dropped with a warning before the roll, and a stored PlayerPrefs bonus
        /// is added to each remaining weight.
        /// </summary>
        [CMSField("awarded_crew_rarity_weightings")]
        public RarityWeighting[] AwardedCrewRarityWeightings { get; private set; }

        [CMSField("temporary_crew_base_hire_price")]
        public int TemporaryCrewBaseHirePrice { get; private set; }

        [CMSField("crew_battle_drop_weightings")]
        [CMSReference(false)]
        public CrewBattleEnemyDropRates CrewBattleDropWeightings { get; private set; }

        [CMSField("crew_battle_item_pool")]
        [CMSReference(false)]
        public ItemPool CrewBattleItemPool { get; private set; }

        [CMSField("ship_battle_drop_weightings")]
        [CMSReference(false)]
        public ShipBattleEnemyDropRates ShipBattleDropWeightings { get; private set; }

        [CMSField("ship_battle_item_pool")]
        [CMSReference(false)]
        public ItemPool ShipBattleItemPool { get; private set; }

        [CMSField("event_outcome_item_pool")]
        [CMSReference(false)]
        public ItemPool EventOutcomePool { get; private set; }

        [CMSField("shop_cost_multiplier")]
        public float ShopCostMultiplier { get; private set; }

        [CMSReference(false)]
        [CMSField("shop_mercenaries")]
        public TemporaryCrewPool ShopMercenaries { get; private set; }

        /// <summary>
        /// Filtered by enemy count and then drawn by Weighting in
        /// SectorUtils.GetCrewBattleBlueprint.
        /// </summary>
        [CMSReference(false)]
        [CMSField("crew_battle_blueprints")]
        public CrewBattleBlueprint[] CrewBattleBlueprints { get; private set; }

        /// <summary>
        /// Filtered by tag and then drawn by Weighting in SectorUtils.GetShipBattleBlueprint.
        /// </summary>
        [CMSReference(false)]
        [CMSField("ship_battle_blueprints")]
        public ShipBattleBlueprint[] ShipBattleBlueprints { get; private set; }

        [CMSReference(false)]
        [CMSField("ship_battle_environment")]
        public ShipBattleEnvironment[] ShipBattleEnvironments { get; private set; }

        [CMSReference(false)]
        [CMSField("bounty_factions")]
        public Faction[] BountyFactions { get; private set; }

        [CMSReference(false)]
        [CMSField("event_skill_roll_settings")]
        public EventSkillRollSettings EventSkillRollSettings { get; private set; }

        /// <summary>
        /// Expects a List&lt;object&gt; of dictionaries; an entry whose "description" is not a
        /// string gives null, and one without a "description" throws KeyNotFoundException.
        /// </summary>
        public static object ParseStringGroup(object data)
        {
            List<object> entries = (List<object>)data;
            string[] descriptions = new string[entries.Count];
            for (int index = 0; index < entries.Count; ++index)
                descriptions[index] = ((Dictionary<string, object>)entries[index])["description"] as string;
            return descriptions;
        }

        public Color GetSectorColour()
        {
            return Utils.HexToColor(this.HexColour);
        }

        public CrewMemberDefinition[] SelectRandomCrewMembersFromPool()
        {
            // With an empty pool no rarity can have a candidate, so the count roll is skipped and
            // nothing is written to PlayerPrefs.
            if (this.AwardedCrewMemberPool.Length == 0)
            {
                return new CrewMemberDefinition[0];
            }

            float maxWeight = 0.0f;
            int countWeightingsLength = this.AwardedCrewCountWeightings.Length;
            for (int index = 0; index < countWeightingsLength; index++)
            {
                maxWeight += this.AwardedCrewCountWeightings[index].Weighting;
            }

            // The running total is scaled to 100 and the roll spans 0..100, so the weights keep
            // their shares whatever they add to: with 1 and 3 the first entry is picked a quarter
            // of the time.
            float weightScalar = 100f / maxWeight;
            // Random.value lies in [0, 1], so the roll lies in [0, 100]; a roll of exactly 100 is
            // met only once the running total reaches the full 100.
            float randomWeight = Random.value * 100f;
            float weightingProgress = 0.0f;
            // This starts at -1 but is reassigned on every pass. With at least one weighting it
            // ends on the entry that met the roll, or on the last entry if the running total never
            // reaches the roll.
            int finalWeightingIndex = -1;
            for (int index = 0; index < countWeightingsLength; index++)
            {
                finalWeightingIndex = index;
                // Example: weightings 1 and 3 give a scalar of 25 and progress of 25, then 100. A
                // roll of 30 passes the first entry and stops at the second, whose Count is used.
                weightingProgress += (this.AwardedCrewCountWeightings[index].Weighting * weightScalar);
                if (weightingProgress >= randomWeight)
                {
                    break;
                }
            }

            // Without any count weightings the index stays -1; this guard yields 0 crew instead of
            // indexing the array at -1.
            int count = countWeightingsLength > 0 ? this.AwardedCrewCountWeightings[finalWeightingIndex].Count : 0;
            CrewMemberDefinition[] crewMembers = new CrewMemberDefinition[count];
            // Each member is drawn independently, so the same definition can appear more than once
            // in the result.
            for (int index = 0; index < count; index++)
            {
                crewMembers[index] = SelectRandomCrewMemberFromPool();
            }

            return crewMembers;
        }

        private CrewMemberDefinition SelectRandomCrewMemberFromPool()
        {
            // Rarity is drawn before the member, so a rarity's chance does not depend on how many
            // pool members share it.
            Rarity targetRarity = GetDynamicRarity();
            
            List<CrewMemberDefinition> potentialCrewMembers = new List<CrewMemberDefinition>();
            for (int index = 0, length = this.AwardedCrewMemberPool.Length; index < length; ++index)
            {
                CrewMemberDefinition crewMember = this.AwardedCrewMemberPool[index];

                // Members are matched to the target by rarity Id, not by object reference.
                if (crewMember.Rarity.Id == targetRarity.Id)
                {
                    potentialCrewMembers.Add(crewMember);
                }
            }
            // Integer Random.Range excludes its upper bound, so the index runs from 0 to Count-1
            // and each matching member is equally likely. The list is not empty, because only
            // rarities present in the pool can be drawn.
            return potentialCrewMembers[Random.Range(0, potentialCrewMembers.Count)];
        }

        /// <summary>
        /// Draws a rarity with a carried-over bonus. Each valid rarity weighs its Weighting plus a
        /// float kept in PlayerPrefs under the prefix plus its Rarity Id. The drawn rarity's bonus
        /// resets to 0, and every other rarity's bonus grows by its own
        /// DynamicRarityWeightingIncrease. The key holds no sector Id, so all sectors read and
        /// write the same bonuses.
        /// </summary>
        private Rarity GetDynamicRarity()
        {
            string playerPrefKeyPrefix = "dynamic_rarity_sector_award_";
            List<RarityWeighting> validRarityWeightings = CreateValidRarityList();
            int validRarityLength = validRarityWeightings.Count;
            float totalWeighting = 0.0f;
            
            for (int index = 0; index < validRarityLength; ++index)
            {
                // PlayerPrefs.GetFloat gives 0 for a key not yet written, so a rarity drawn for
                // the first time starts with no bonus.
                totalWeighting += validRarityWeightings[index]. Weighting + PlayerPrefs.GetFloat(playerPrefKeyPrefix + validRarityWeightings[index].Rarity.Id);
            }

            // The total is summed before any bonus is changed, so the roll and the walk below see
            // the same weights.
            float randomNumber = Random.value * totalWeighting;
            Rarity chosenRarity = null;
            bool chosenRarityAssigned = false;
            float currentWeightingTotal = 0.0f;
            for (int index = 0; index < validRarityLength; ++index)
            {
                string playerPrefKey = playerPrefKeyPrefix + validRarityWeightings[index].Rarity.Id;
                float currentRarityWeightingIncrement = PlayerPrefs.GetFloat(playerPrefKey);
                currentWeightingTotal += validRarityWeightings[index].Weighting + currentRarityWeightingIncrement;

                // The loop does not stop at the pick, because every later rarity still needs its
                // bonus raised; the flag keeps those later entries from being picked too. Example:
                // Common 8 and Rare 2, with Rare's increase at 1 and no bonuses yet. A roll of 5
                // picks Common and resets its bonus, Rare's bonus becomes 1, and the next draw
                // weighs Rare at 3 of 11.
                if (!chosenRarityAssigned && randomNumber <= currentWeightingTotal)
                {
                    chosenRarity = validRarityWeightings[index].Rarity;
                    chosenRarityAssigned = true;
                    PlayerPrefs.SetFloat(playerPrefKey, 0);
                }
                else
                {
                    PlayerPrefs.SetFloat(playerPrefKey, currentRarityWeightingIncrement + validRarityWeightings[index].Rarity.DynamicRarityWeightingIncrease);
                }
            }

            // The result is null only when no rarity is valid. With a total of 0 the roll is 0,
            // and the first valid rarity is picked.
            return chosenRarity;
        }

        /// <summary>
        /// Keeps the configured rarity weightings that at least one pool member can satisfy, so a
        /// chosen rarity always has a candidate.
        /// </summary>
        private List<RarityWeighting> CreateValidRarityList()
        {
            // Distinct rarity Ids present in the pool, used below to test each configured
            // weighting.
            HashSet<string> poolRarityIds = new HashSet<string>();
            for (int index = 0, length = this.AwardedCrewMemberPool.Length; index < length; ++index)
            {
                string rarityId = this.AwardedCrewMemberPool[index].Rarity.Id;
                if (!poolRarityIds.Contains(rarityId))
                {
                    poolRarityIds.Add(rarityId);
                }
            }

            List<RarityWeighting> validRarityWeightings = new List<RarityWeighting>();
            for (int index = 0, length = this.AwardedCrewRarityWeightings.Length; index < length; ++index)
            {
                RarityWeighting rarityWeighting = this.AwardedCrewRarityWeightings[index];
                // A dropped weighting takes no share, so the remaining rarities split the whole
                // chance among themselves.
                if (poolRarityIds.Contains(rarityWeighting.Rarity.Id))
                {
                    validRarityWeightings.Add(this.AwardedCrewRarityWeightings[index]);
                }
                else
                {
                    Debug.LogWarningFormat("No crew member in awarded crew member pool exists with rarity '{0}' which exists in rarity weightings for sector '{1}'", rarityWeighting.Rarity.Name, this.Id);
                }
            }

            return validRarityWeightings;
        }
    }

    /// <summary>
    /// Pairs a zone with the chances of how many copies of it CalcZoneBlueprints creates.
    /// </summary>
    public class ZoneWeighting : CMSDataCollection
    {
        [CMSReference(false)]
        [CMSField("value_field")]
        public Zone Zone { get; private set; }

        [CMSField("count_weightings")]
        public CountWeighting[] CountWeightings { get; private set; }
    }

    /// <summary>
    /// Pairs a point of interest with the chances of how many copies of it
    /// CalcPointOfInterestBlueprints creates.
    /// </summary>
    public class PointOfInterestWeighting : CMSDataCollection
    {
        [CMSReference(false)]
        [CMSField("value_field")]
        public PointOfInterest PointOfInterest { get; private set; }

        [CMSField("count_weightings")]
        public CountWeighting[] CountWeightings { get; private set; }
    }

    /// <summary>
    /// One possible count with its relative chance; shares are taken against the sum of all entries
    /// in the same array.
    /// </summary>
    public class CountWeighting : CMSDataCollection
    {
        [CMSField("count")]
        public int Count { get; private set; }

        [CMSField("weighting")]
        public int Weighting { get; private set; }
    }

    /// <summary>
    /// One rarity with its base chance; GetDynamicRarity adds a stored bonus on top of Weighting.
    /// </summary>
    public class RarityWeighting : CMSDataCollection
    {
        [CMSReference(false), CMSDefault(null), CMSField("rarity")]
        public Rarity Rarity { get; private set; }

        [CMSField("weighting")]
        public int Weighting { get; private set; }
    }

    /// <summary>
    /// A whole-number range used for sector rolls; Max is exclusive when drawn.
    /// </summary>
    public class WeightingBounds : CMSDataCollection
    {
        [CMSField("min")]
        public int Min { get; private set; }

        [CMSField("max")]
        public int Max { get; private set; }

        public int GetValueFromBounds()
        {
            // Integer Random.Range excludes Max: Min 2 and Max 5 give 2, 3 or 4, and Min equal to
            // Max gives Min.
            return Random.Range(Min, Max);
        }
    }

    /// <summary>
    /// Static helpers with no fields; each roll draws from UnityEngine.Random, so calls advance
    /// Unity's shared random state.
    /// </summary>
    public class SectorUtils
    {
        public static int GetIntelRewardForJump(Sector sector)
        {
            // Example: 3 jumps at IntelJumpPercentage 0.5 give 6. With IntelVariance 0.2 the
            // multiplier lies in [0.8, 1.2], so a draw of 1.1 yields 6.6, which rounds to 7.
            float baseReward = sector.JumpsGained * (1f / sector.IntelJumpPercentage);
            // Float Random.Range includes both bounds, so the extremes 1 - IntelVariance and 1 +
            // IntelVariance are both reachable.
            float varianceMultiplier = 1f + Random.Range(-sector.IntelVariance, sector.IntelVariance);
            // Mathf.RoundToInt sends halves to the even integer, so 6.5 becomes 6 and 7.5 becomes
            // 8.
            return Mathf.RoundToInt(baseReward * varianceMultiplier);
        }

        public static int GetValueFromBounds(WeightingBounds weightingBounds)
        {
            // The same [Min, Max) draw as WeightingBounds.GetValueFromBounds, taking the bounds as
            // an argument.
            return Random.Range(weightingBounds.Min, weightingBounds.Max);
        }

        /// <summary>
        /// For each point-of-interest weighting, rolls a count and then creates that many
        /// blueprints, each with its own event type and theme.
        /// </summary>
        public static List<PointOfInterestGenerationBlueprint> CalcPointOfInterestBlueprints(PointOfInterestWeighting[] weightings, int initialCapacity)
        {
            List<PointOfInterestGenerationBlueprint> pointsOfInterest = new List<PointOfInterestGenerationBlueprint>();
            // initialCapacity only presizes the list and must not be negative; the capacity is
            // trimmed to the real count at the end.
            pointsOfInterest.Capacity = initialCapacity;
            int newSize = 0;
            foreach (var pointOfInterestWeighting in weightings)
            {
                float maxWeight = 0.0f;
                var countWeightings = pointOfInterestWeighting.CountWeightings;
                foreach (var countWeighting in countWeightings)
                {
                    maxWeight += countWeighting.Weighting;
                }

                // The roll lies in [0, sum]. With every weighting at 0 the roll is 0 and the first
                // entry is taken. An empty CountWeightings adds nothing for that point of
                // interest.
                float randomWeight = Random.value * maxWeight;
                float runningWeight = 0.0f;
                foreach (var countWeighting in countWeightings)
                {
                    runningWeight += countWeighting.Weighting;
                    // Example: counts 0 and 2 weighted 1 and 3 give a sum of 4. A roll of 2.5
                    // passes the first entry (1) and stops at the second (4), adding two
                    // blueprints.
                    if (runningWeight >= randomWeight)
                    {
                        for (int j = 0; j < countWeighting.Count; ++j)
                        {
                            // Every blueprint rolls its own event type and theme, so copies of one
                            // point of interest can differ.
                            EventType eventType = CalcEventTypeForWeightings(
                                pointOfInterestWeighting.PointOfInterest.CrewBattleWeighting,
                                pointOfInterestWeighting.PointOfInterest.ShipBattleWeighting,
                                pointOfInterestWeighting.PointOfInterest.HelpfulChoiceWeighting,
                                pointOfInterestWeighting.PointOfInterest.NeutralChoiceWeighting,
                                pointOfInterestWeighting.PointOfInterest.UnhelpfulChoiceWeighting,
                                pointOfInterestWeighting.PointOfInterest.HelpfulFlavourWeighting,
                                pointOfInterestWeighting.PointOfInterest.NeutralFlavourWeighting,
                                pointOfInterestWeighting.PointOfInterest.UnhelpfulFlavourWeighting,
                                pointOfInterestWeighting.PointOfInterest.SpacePortWeighting);

                            Theme theme = CalcThemeForThemeWeighting(pointOfInterestWeighting.PointOfInterest.ThemeWeightings);
                            PointOfInterestGenerationBlueprint blueprint = new PointOfInterestGenerationBlueprint(
                                eventType,
                                theme,
                                pointOfInterestWeighting.PointOfInterest);
                            pointsOfInterest.Add(blueprint);
                            ++newSize;
                        }
                        // Only one count is taken per weighting; without this break, every later
                        // entry would also pass the roll and add more blueprints.
                        break;
                    }
                }
            }

            // newSize equals the list's Count here, so this trims spare capacity without dropping
            // items; a value below Count would throw.
            pointsOfInterest.Capacity = newSize;
            return pointsOfInterest;
        }

        /// <summary>
        /// Works like CalcPointOfInterestBlueprints, except that each created zone gets
        /// Zone.NodeSize event types and themes, each rolled separately.
        /// </summary>
        public static List<ZoneGenerationBlueprint> CalcZoneBlueprints(ZoneWeighting[] weightings, int initialCapacity)
        {
            List<ZoneGenerationBlueprint> zones = new List<ZoneGenerationBlueprint>();
            zones.Capacity = initialCapacity;
            int newSize = 0;
            foreach (var zoneWeighting in weightings)
            {
                float maxWeight = 0.0f;
                var countWeightings = zoneWeighting.CountWeightings;
                foreach (var countWeighting in countWeightings)
                {
                    maxWeight += countWeighting.Weighting;
                }

                float randomWeight = Random.value * maxWeight;
                float runningWeight = 0.0f;
                foreach (var countWeighting in countWeightings)
                {
                    runningWeight += countWeighting.Weighting;
                    if (runningWeight >= randomWeight)
                    {
                        for (int i = 0; i < countWeighting.Count; ++i)
                        {
                            // Both arrays are indexed by node, so eventTypes[j] and themes[j]
                            // together describe node j; a NodeSize of 0 gives empty arrays.
                            EventType[] eventTypes = new EventType[zoneWeighting.Zone.NodeSize];
                            Theme[] themes = new Theme[zoneWeighting.Zone.NodeSize];
                            for (int j = 0; j < zoneWeighting.Zone.NodeSize; ++j)
                            {
                                EventType eventType = CalcEventTypeForWeightings(
                                    zoneWeighting.Zone.CrewBattleWeighting,
                                    zoneWeighting.Zone.ShipBattleWeighting,
                                    zoneWeighting.Zone.HelpfulChoiceWeighting,
                                    zoneWeighting.Zone.NeutralChoiceWeighting,
                                    zoneWeighting.Zone.UnhelpfulChoiceWeighting,
                                    zoneWeighting.Zone.HelpfulFlavourWeighting,
                                    zoneWeighting.Zone.NeutralFlavourWeighting,
                                    zoneWeighting.Zone.UnhelpfulFlavourWeighting,
                                    zoneWeighting.Zone.SpacePortWeighting);

                                Theme theme = CalcThemeForThemeWeighting(zoneWeighting.Zone.ThemeWeightings);

                                eventTypes[j] = eventType;
                                themes[j] = theme;
                            }

                            ZoneGenerationBlueprint blueprint = new ZoneGenerationBlueprint(eventTypes, themes, zoneWeighting.Zone);
                            zones.Add(blueprint);
                            ++newSize;
                        }
                        break;
                    }
                }
            }

            // As in the point-of-interest version, newSize matches Count, so only unused capacity
            // is released.
            zones.Capacity = newSize;
            return zones;
        }

        /// <summary>
        /// Picks an event type by cumulative thresholds in parameter order, from crew battle
        /// through space port. The space port weighting maps to EventType.Shop.
        /// </summary>
        public static EventType CalcEventTypeForWeightings(int crewBattleWeighting, int shipBattleWeighting,
            int helpfulChoiceWeighting, int neutralChoiceWeighting, int unhelpfulChoiceWeighting,
            int helpfulFlavourWeighting, int neutralFlavourWeighting, int unhelpfulFlavourWeighting, int spacePortWeighting)
        {
            float maxWeight = 0.0f;
            maxWeight += crewBattleWeighting;
            maxWeight += shipBattleWeighting;
            maxWeight += helpfulChoiceWeighting;
            maxWeight += neutralChoiceWeighting;
            maxWeight += unhelpfulChoiceWeighting;
            maxWeight += helpfulFlavourWeighting;
            maxWeight += neutralFlavourWeighting;
            maxWeight += unhelpfulFlavourWeighting;
            maxWeight += spacePortWeighting;

            // Example: crew battle 2, space port 2 and all others 0 give a sum of 4. A roll of 1
            // returns CrewBattle, while a roll of 3 passes every threshold of 2 and returns Shop.
            // With every weighting at 0 the roll is 0 and CrewBattle is returned.
            float randomWeight = Random.value * maxWeight;
            if (crewBattleWeighting >= randomWeight)
            {
                return EventType.CrewBattle;
            }
            if (crewBattleWeighting + shipBattleWeighting >= randomWeight)
            {
                return EventType.ShipBattle;
            }
            if (crewBattleWeighting + shipBattleWeighting + helpfulChoiceWeighting >= randomWeight)
            {
                return EventType.HelpfulChoice;
            }
            if (crewBattleWeighting + shipBattleWeighting + helpfulChoiceWeighting + neutralChoiceWeighting >= randomWeight)
            {
                return EventType.NeutralChoice;
            }
            if (crewBattleWeighting + shipBattleWeighting + helpfulChoiceWeighting + neutralChoiceWeighting + unhelpfulChoiceWeighting >= randomWeight)
            {
                return EventType.UnhelpfulChoice;
            }
            if (crewBattleWeighting + shipBattleWeighting + helpfulChoiceWeighting + neutralChoiceWeighting + unhelpfulChoiceWeighting + helpfulFlavourWeighting >= randomWeight)
            {
                return EventType.HelpfulFlavour;
            }
            if (crewBattleWeighting + shipBattleWeighting + helpfulChoiceWeighting + neutralChoiceWeighting + unhelpfulChoiceWeighting + helpfulFlavourWeighting + neutralFlavourWeighting >= randomWeight)
            {
                return EventType.NeutralFlavour;
            }
            if (crewBattleWeighting + shipBattleWeighting + helpfulChoiceWeighting + neutralChoiceWeighting + unhelpfulChoiceWeighting + helpfulFlavourWeighting + neutralFlavourWeighting + unhelpfulFlavourWeighting >= randomWeight)
            {
                return EventType.UnhelpfulFlavour;
            }
            if (crewBattleWeighting + shipBattleWeighting + helpfulChoiceWeighting + neutralChoiceWeighting + unhelpfulChoiceWeighting + helpfulFlavourWeighting + neutralFlavourWeighting + unhelpfulFlavourWeighting + spacePortWeighting >= randomWeight)
            {
                return EventType.Shop;
            }
            Assert.Fail("Failed to find event type for weighting, returning default!");
            return EventType.NeutralFlavour;
        }

        /// <summary>
        /// Uses the same cumulative walk over theme weightings. An empty array finds no theme,
        /// reaches the failure branch and returns null.
        /// </summary>
        public static Theme CalcThemeForThemeWeighting(ThemeWeighting[] themeWeightings)
        {
            float maxWeight = 0.0f;
            foreach (ThemeWeighting themeWeighting in themeWeightings)
            {
                maxWeight += themeWeighting.Weighting;
            }

            float randomWeight = Random.value * maxWeight;
            float runningWeight = 0f;
            foreach (ThemeWeighting themeWeighting in themeWeightings)
            {
                runningWeight += themeWeighting.Weighting;
                if (runningWeight >= randomWeight)
                {
                    return themeWeighting.Theme;
                }
            }

            Assert.Fail("Failed to find event theme for weighting!");
            return null;
        }

        /// <summary>
        /// Filters the sector's blueprints by enemy count, then draws one by Weighting with a
        /// whole-number roll.
        /// </summary>
        public static CrewBattleBlueprint GetCrewBattleBlueprint(Sector sector, CrewBattleParameters crewBattleParameters)
        {
            List<CrewBattleBlueprint> qualifyingBlueprints = GetQualifyingCrewBattleBlueprintsFromParameters(crewBattleParameters, sector.CrewBattleBlueprints);

            int sector_total_weighting = 0;
            // count total sector weighting
            foreach (CrewBattleBlueprint a_blueprint in qualifyingBlueprints)
            {
                sector_total_weighting += a_blueprint.Weighting;
            }
            // Truncation gives a whole-number roll, and the strict comparison below means a
            // blueprint of weight w covers w roll values. For example, weights 3 and 1 send rolls
            // 0 to 2 to the first blueprint and 3 to the second.
            int random_weight = (int)(UnityEngine.Random.value * sector_total_weighting);

            sector_total_weighting = 0;
            foreach (CrewBattleBlueprint a_blueprint in qualifyingBlueprints)
            {
                sector_total_weighting += a_blueprint.Weighting;
                if (sector_total_weighting > random_weight)
                {
                    return a_blueprint;
                }
            }

            // Reached when the list is empty or every weighting is 0, since a running total of 0
            // never exceeds a roll of 0.
            Debug.LogError("No blueprints found for sector: " + sector.Id);
            return null;
        }

        /// <summary>
        /// Keeps blueprints whose CrewClasses count lies within EnemiesBetween, both ends included:
        /// Min 2 and Max 4 accept 2, 3 or 4 crew classes.
        /// </summary>
        public static List<CrewBattleBlueprint> GetQualifyingCrewBattleBlueprintsFromParameters(CrewBattleParameters crewBattleParameters, CrewBattleBlueprint[] blueprints)
        {
            // calculate my potential blueprints for this battle
            List<CrewBattleBlueprint> qualifyingBlueprints = new List<CrewBattleBlueprint>();
            foreach (CrewBattleBlueprint a_blueprint in blueprints)
            {
                if (a_blueprint.CrewClasses.Length > (crewBattleParameters.EnemiesBetween.Min - 1) &&
                    a_blueprint.CrewClasses.Length < (crewBattleParameters.EnemiesBetween.Max + 1))
                {
                    qualifyingBlueprints.Add(a_blueprint);
                }
            }

            // check that we got at lease one blueprint, if not just return all blueprints
            if (qualifyingBlueprints.Count == 0)
            {
                Debug.LogWarning("No valid crew battle blueprints found");
                // Returning every blueprint means a mismatch still yields a battle, but the enemy
                // count is then ignored and only Weighting decides.
                return blueprints.ToList();
            }

            return qualifyingBlueprints;
        }

        /// <summary>
        /// Without parameters, this picks uniformly from all ship battle blueprints in the global
        /// CMS data, ignoring the sector and every Weighting. Otherwise it filters the sector's
        /// blueprints by tag and draws one by Weighting.
        /// </summary>
        public static ShipBattleBlueprint GetShipBattleBlueprint(Sector sector, ShipBattleParameters shipBattleParameters)
        {
            // if we don't have a battle paramters
            if (shipBattleParameters == null)
            {
                // return the whole lot
                ShipBattleBlueprintsData dataDict = MainController.Instance.CMSData.ShipBattleBlueprintsData;
                // The dictionary is turned into a list of key-value pairs; integer Random.Range
                // excludes Count, so the index runs from 0 to Count-1.
                return dataDict.ToList()[UnityEngine.Random.Range(0, dataDict.Count)].Value;
            }

            List<ShipBattleBlueprint> qualifyingBlueprints = GetQualifyingShipBattleBlueprintsFromParameters(shipBattleParameters, sector.ShipBattleBlueprints);

            int sector_total_weighting = 0;
            // count total sector weighting
            foreach (ShipBattleBlueprint a_blueprint in qualifyingBlueprints)
            {
                sector_total_weighting += a_blueprint.Weighting;
            }
            // A float roll compared with >= means that, with every weighting at 0, the roll is 0
            // and the first qualifying blueprint is returned.
            float sector_random_weight = UnityEngine.Random.value * sector_total_weighting;

            sector_total_weighting = 0;
            foreach (ShipBattleBlueprint a_blueprint in qualifyingBlueprints)
            {
                sector_total_weighting += a_blueprint.Weighting;
                if (sector_total_weighting >= sector_random_weight)
                {
                    return a_blueprint;
                }
            }

            // With non-negative weightings this is reached only when the qualifying list is empty,
            // meaning the sector has no ship battle blueprints; the global data then supplies one.
            Debug.LogWarning("No blueprints found for sector: " + sector.Id + " (Falling back to a random blueprint)");
            ShipBattleBlueprintsData fallbackDataDict = MainController.Instance.CMSData.ShipBattleBlueprintsData;
            return fallbackDataDict.ToList()[UnityEngine.Random.Range(0, fallbackDataDict.Count)].Value;
        }

        /// <summary>
        /// A blueprint is added once for each entry in BlueprintTags that matches its Tag, so a tag
        /// listed twice doubles the effective weight of its blueprints in GetShipBattleBlueprint.
        /// </summary>
        public static List<ShipBattleBlueprint> GetQualifyingShipBattleBlueprintsFromParameters(ShipBattleParameters shipBattleParameters, ShipBattleBlueprint[] blueprints)
        {
            // calculate my potential blueprints for this battle
            List<ShipBattleBlueprint> qualifyingBlueprints = new List<ShipBattleBlueprint>();
            foreach (ShipBattleBlueprint a_blueprint in blueprints)
            {
                foreach (ShipBattleBlueprintTag specifiedTag in shipBattleParameters.BlueprintTags)
                {
                    if (a_blueprint.Tag == specifiedTag)
                    {
                        qualifyingBlueprints.Add(a_blueprint);
                    }
                }
            }

            // check that we got at lease one blueprint, if not just return all blueprints
            if (qualifyingBlueprints.Count == 0)
            {
                Debug.LogWarning("No valid ship battle blueprints found");
                return blueprints.ToList();
            }

            return qualifyingBlueprints;
        }
    }
}
