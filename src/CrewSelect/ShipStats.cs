using System;
using UnityEngine;

namespace CrewSelect
{
    /// <summary>
    /// A ship's stats as bars, each filled to the stat's share of the bar's full value. Behind each
    /// bar an upgrade bar previews the value the stat would have after an upgrade; 0 shows none.
    /// </summary>
    public class ShipStats : MonoBehaviour
    {
        [Serializable]
        public class StatBar
        {
            public string Stat;
            public float FullValue;
            public Transform Bar;
            public Transform UpgradeBar;
        }

        [SerializeField]
        private StatBar[] _bars;

        /// <summary>
        /// Shows the ship's stats with its upgrades; the rate of fire is the gun's shots per second.
        /// </summary>
        public void SetShip(BountyStars.UserModel.Ship ship)
        {
            SetBarStat("max_health", ship.MaxHealth, false);
            SetBarStat("max_max_speed", ship.MaxSpeed, false);
            SetBarStat("max_turning_speed", ship.MaxTurningSpeed, false);
            SetBarStat("max_rate_of_fire", 1.0f / ship.CmsDef.Gun.ShootingCooldown, false);
            SetBarStat("max_projectile_damage", ship.MaxDamage, false);
        }

        /// <summary>
        /// Sets the stat's bar, or its upgrade bar when upgrade is true. A value above the bar's
        /// full value fills it.
        /// </summary>
        public void SetBarStat(string stat, float value, bool upgrade)
        {
            StatBar bar = Array.Find(_bars, item => item.Stat == stat);
            Transform fill = upgrade ? bar.UpgradeBar : bar.Bar;
            Vector3 scale = fill.localScale;
            scale.x = Mathf.Clamp01(value / bar.FullValue);
            fill.localScale = scale;
        }
    }
}
