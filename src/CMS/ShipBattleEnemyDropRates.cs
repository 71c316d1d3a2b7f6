using System.Collections.Generic;
using Rennelor.Tools;

namespace CMS
{
    public class ShipBattleEnemyDropRatesData : Dictionary<string, ShipBattleEnemyDropRates> { }

    /// <summary>
    /// Named by id only: a sector refers to the drop rates of its ship battles.
    /// </summary>
    [CMSKey("shipbattle_enemy_drop_rates")]
    public class ShipBattleEnemyDropRates : CMSDataGroup
    {
    }
}
