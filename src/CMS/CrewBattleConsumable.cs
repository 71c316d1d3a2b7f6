using System.Collections.Generic;
using Rennelor.Tools;

namespace CMS
{
    public class CrewBattleConsumablesData : Dictionary<string, CrewBattleConsumable> { }

    /// <summary>
    /// Named by id only: objectives refer to a crew battle item by reference.
    /// </summary>
    [CMSKey("crewbattle_consumables")]
    public class CrewBattleConsumable : CMSDataGroup
    {
    }
}
