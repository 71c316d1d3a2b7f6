using System.Collections.Generic;
using Rennelor.Tools;

namespace CMS
{
    public class BattleTypesData : Dictionary<string, BattleTypes> { }

    /// <summary>
    /// Named by id only: a ship battle blueprint refers to its battle type by reference.
    /// </summary>
    [CMSKey("shipbattle_battle_types")]
    public class BattleTypes : CMSDataGroup
    {
    }
}
