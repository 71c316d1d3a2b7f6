using System.Collections.Generic;
using Rennelor.Tools;

namespace CMS
{
    public class CrewBattleEnemyDropRatesData : Dictionary<string, CrewBattleEnemyDropRates> { }

    /// <summary>
    /// Named by id only: a sector refers to the drop rates of its crew battles.
    /// </summary>
    [CMSKey("crewbattle_enemy_drop_rates")]
    public class CrewBattleEnemyDropRates : CMSDataGroup
    {
    }
}
