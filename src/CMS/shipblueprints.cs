/*
 * Describes ship battle blueprints: a weight and a tag used when a sector picks a battle, enemy
 * and victory settings, and a list of waves. ShipBattleBlueprintsData maps string keys to
 * blueprints and is the global pool that SectorUtils falls back to. A Wave holds one field per
 * wave kind, each marked with a null default. Every kind records its wave id, enemy spawn range,
 * spawn distance and spawn direction, plus its own goal: targets to spawn, ships to destroy, a
 * percentage or turns to survive.
 */
using System.Collections.Generic;
using Rennelor.Tools;

namespace CMS
{
    public class ShipBattleBlueprintsData : Dictionary<string, ShipBattleBlueprint> { }

    [CMSKey("shipbattle_blueprints")]
    public class ShipBattleBlueprint : CMSDataGroup
    {
        /// <summary>
        /// Relative chance within the sector's tag-filtered list in
        /// SectorUtils.GetShipBattleBlueprint.
        /// </summary>
        [CMSField("weighting")]
        public int Weighting { get; private set; }

        /// <summary>
        /// Compared against each entry of ShipBattleParameters.BlueprintTags when a sector filters
        /// its blueprints.
        /// </summary>
        [CMSField("tag"), CMSReference(false)]
        public ShipBattleBlueprintTag Tag { get; private set; }

        [CMSField("battle_type"), CMSReference(false)]
        public BattleTypes BattleType { get; private set; }

        [CMSField("number_of_enemies")]
        public MinMax NumberOfEnemies { get; private set; }

        [CMSField("victory_condition")]
        public VictoryConditions VictoryCondition { get; private set; }

        [CMSField("number_of_targets")]
        public int NumberOfTargets { get; private set; }

        [CMSField("turns_to_survive")]
        public int TurnsToSurvive { get; private set; }

        [CMSField("ships_to_destroy")]
        public int ShipsToDestroy { get; private set; }

        [CMSField("waves")]
        public Wave[] Waves { get; private set; }
    }

    public class Wave : CMSDataCollection
    {
        [CMSField("destroy_all_ships_struct"), CMSDefault(null)]
        public DestroyAllShips DestroyAllShips;
        [CMSField("destroy_the_targets_struct"), CMSDefault(null)]
        public DestroyTheTargets DestroyTheTargets;
        [CMSField("destroy_x_number_of_ships_struct"), CMSDefault(null)]
        public DestroyXNumberOfShips DestroyXNumberOfShips;
        [CMSField("destroy_percent_of_ships_struct"), CMSDefault(null)]
        public DestroyPercentOfShips DestroyPercentOfShips;
        [CMSField("survive_x_number_of_turns_struct"), CMSDefault(null)]
        public SurviveXNumberOfTurns SurviveXNumberOfTurns;
    }

    public class DestroyAllShips : CMSDataCollection
    {
        [CMSField("wave_id")]
        public int WaveId;
        [CMSField("spawn_enemies")]
        public MinMax SpawnEnemies;
        [CMSField("spawn_distance")]
        public SpawnDistance SpawnDistance;
        [CMSField("spawn_direction")]
        public SpawnDirection SpawnDirection;
    }

    public class DestroyTheTargets : CMSDataCollection
    {
        [CMSField("wave_id")]
        public int WaveId;
        [CMSField("spawn_enemies")]
        public MinMax SpawnEnemies;
        /// <summary>
        /// Range for how many targets this wave spawns, kept separately from the enemy range.
        /// </summary>
        [CMSField("spawn_targets")]
        public MinMax SpawnTargets;
        [CMSField("spawn_distance")]
        public SpawnDistance SpawnDistance;
        [CMSField("spawn_direction")]
        public SpawnDirection SpawnDirection;
    }

    public class DestroyXNumberOfShips : CMSDataCollection
    {
        [CMSField("wave_id")]
        public int WaveId;
        [CMSField("ships_to_destroy")]
        public int ShipsToDestroy;
        [CMSField("spawn_enemies")]
        public MinMax SpawnEnemies;
        [CMSField("spawn_distance")]
        public SpawnDistance SpawnDistance;
        [CMSField("spawn_direction")]
        public SpawnDirection SpawnDirection;
    }

    public class DestroyPercentOfShips : CMSDataCollection
    {
        /// <summary>
        /// A whole percentage: 50 means half of the wave's ships.
        /// </summary>
        [CMSField("percent")]
        public int Percent;
        [CMSField("wave_id")]
        public int WaveId;
        [CMSField("spawn_enemies")]
        public MinMax SpawnEnemies;
        [CMSField("spawn_distance")]
        public SpawnDistance SpawnDistance;
        [CMSField("spawn_direction")]
        public SpawnDirection SpawnDirection;
    }

    public class SurviveXNumberOfTurns : CMSDataCollection
    {
        [CMSField("wave_id")]
        public int WaveId;
        [CMSField("turns_to_survive")]
        public int TurnsToSurvive;
        [CMSField("spawn_enemies")]
        public MinMax SpawnEnemies;
        [CMSField("spawn_distance")]
        public SpawnDistance SpawnDistance;
        [CMSField("spawn_direction")]
        public SpawnDirection SpawnDirection;
    }
}
