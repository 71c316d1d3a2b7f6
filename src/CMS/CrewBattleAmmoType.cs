using System.Collections.Generic;
using Rennelor.Tools;

namespace CMS
{
    public class CrewBattleAmmoTypesData : Dictionary<string, CrewBattleAmmoType> { }

    /// <summary>
    /// Named by id only: a race refers to the ammo type it is weak to.
    /// </summary>
    [CMSKey("crewbattle_ammo_types")]
    public class CrewBattleAmmoType : CMSDataGroup
    {
    }
}
