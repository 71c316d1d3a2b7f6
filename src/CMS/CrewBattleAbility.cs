using System.Collections.Generic;
using Rennelor.Tools;

namespace CMS
{
    public class CrewBattleAbilitiesData : Dictionary<string, CrewBattleAbility> { }

    /// <summary>
    /// An ability a crew member uses in crew battles.
    /// </summary>
    [CMSKey("crewbattle_abilities")]
    public class CrewBattleAbility : CMSDataGroup
    {
    }
}
