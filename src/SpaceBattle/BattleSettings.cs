using System;
using UnityEngine;

namespace SpaceBattle
{
    /// <summary>
    /// The battle's engine-side settings, set in the scene.
    /// </summary>
    [Serializable]
    public class BattleSettings
    {
        public BattlePrefabs Prefabs = new BattlePrefabs();
    }

    [Serializable]
    public class BattlePrefabs
    {
        /// <summary>
        /// The warp effect a wave's ship comes through.
        /// </summary>
        public GameObject PortalPrefab;
    }
}
