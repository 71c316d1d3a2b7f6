using CMS;
using UnityEngine;

namespace SpaceBattle
{
    /// <summary>
    /// One entry of a blueprint's waves: the condition that brings it in (the one struct the
    /// content set) and how many enemies and targets it spawns, rolled once from the content's
    /// ranges (both ends included) when the battle is set up.
    /// </summary>
    public class ShipBattleWave
    {
        private readonly Wave _wave;

        public int SpawnEnemiesNum { get; private set; }
        public int SpawnTargetsNum { get; private set; }

        public ShipBattleWave(Wave wave)
        {
            _wave = wave;

            MinMax enemies = null;
            if (wave.DestroyAllShips != null)
            {
                enemies = wave.DestroyAllShips.SpawnEnemies;
            }
            else if (wave.DestroyTheTargets != null)
            {
                enemies = wave.DestroyTheTargets.SpawnEnemies;
            }
            else if (wave.DestroyPercentOfShips != null)
            {
                enemies = wave.DestroyPercentOfShips.SpawnEnemies;
            }
            else if (wave.DestroyXNumberOfShips != null)
            {
                enemies = wave.DestroyXNumberOfShips.SpawnEnemies;
            }
            else if (wave.SurviveXNumberOfTurns != null)
            {
                enemies = wave.SurviveXNumberOfTurns.SpawnEnemies;
            }
            SpawnEnemiesNum = Roll(enemies);
            SpawnTargetsNum = wave.DestroyTheTargets != null ? Roll(wave.DestroyTheTargets.SpawnTargets) : 0;
        }

        /// <summary>
        /// A range the content left out spawns none.
        /// </summary>
        private static int Roll(MinMax range)
        {
            return range == null ? 0 : Random.Range(range.Min, range.Max + 1);
        }

        public DestroyAllShips GetDestroyAllShips()
        {
            return _wave.DestroyAllShips;
        }

        public DestroyTheTargets GetDestroyTheTargets()
        {
            return _wave.DestroyTheTargets;
        }

        public DestroyPercentOfShips GetDestroyPercentOfShips()
        {
            return _wave.DestroyPercentOfShips;
        }

        public DestroyXNumberOfShips GetDestroyXNumberOfShips()
        {
            return _wave.DestroyXNumberOfShips;
        }

        public SurviveXNumberOfTurns GetSurviveXNumberOfTurns()
        {
            return _wave.SurviveXNumberOfTurns;
        }

        /// <summary>
        /// The wave id of the set struct; 0 when none is set.
        /// </summary>
        public int GetWaveId()
        {
            if (_wave.DestroyAllShips != null) return _wave.DestroyAllShips.WaveId;
            if (_wave.DestroyTheTargets != null) return _wave.DestroyTheTargets.WaveId;
            if (_wave.DestroyPercentOfShips != null) return _wave.DestroyPercentOfShips.WaveId;
            if (_wave.DestroyXNumberOfShips != null) return _wave.DestroyXNumberOfShips.WaveId;
            if (_wave.SurviveXNumberOfTurns != null) return _wave.SurviveXNumberOfTurns.WaveId;
            return 0;
        }
    }
}
