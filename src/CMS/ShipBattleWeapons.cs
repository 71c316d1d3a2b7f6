using System.Collections.Generic;
using Rennelor.Tools;

namespace CMS
{
    public class ShipBattleWeaponsData : Dictionary<string, ShipBattleWeapons> { }

    /// <summary>
    /// A ship's gun: the damage of one projectile and the wait between shots.
    /// </summary>
    [CMSKey("shipbattle_weapons")]
    public class ShipBattleWeapons : CMSDataGroup
    {
        [CMSField("projectile_damage")]
        public float ProjectileDamage { get; private set; }

        [CMSField("shooting_cooldown")]
        public float ShootingCooldown { get; private set; }
    }
}
