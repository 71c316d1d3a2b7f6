using System.Collections.Generic;
using Rennelor.Tools;

namespace CMS
{
    public class ShipBattleEnvironmentsData : Dictionary<string, ShipBattleEnvironment> { }

    /// <summary>
    /// Named by id only: a sector refers to the environments of its ship battles.
    /// </summary>
    [CMSKey("shipbattle_environments")]
    public class ShipBattleEnvironment : CMSDataGroup
    {
    }
}
