/*
 * Holds named ship base stat values, plus a lookup that returns 1.0 with a warning when an id is
 * missing.
 */
using System.Collections.Generic;
using Rennelor.Tools;
using UnityEngine;

namespace CMS
{
    public class ShipBaseStatsData : Dictionary<string, ShipBaseStat> { }

    [CMSKey("shipbattle_ship_base_stats")]
    public class ShipBaseStat : CMSDataGroup
    {
        [CMSField("base_name")]
        public string Name { get; private set; }

        [CMSField("base_value")]
        public float Value { get; private set; }
    }

    public class ShipBattleShipBaseStatsUtils
    {
        public static float GetBaseStatsForID(ShipBaseStatsData data, string id)
        {
            if (!data.ContainsKey(id))
            {
                Debug.LogWarningFormat("Player ship base stat \"{0}\" does not exist!", id);
                // A missing id is only logged, so callers always receive a number rather than an
                // exception.
                return 1.0f;
            }

            return data[id].Value;
        }
    }
}
