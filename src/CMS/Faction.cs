using System.Collections.Generic;
using Rennelor.Tools;

namespace CMS
{
    public class FactionsData : Dictionary<string, Faction> { }

    /// <summary>
    /// Named by id only: crew, enemies and bounties refer to a faction by reference.
    /// </summary>
    [CMSKey("factions")]
    public class Faction : CMSDataGroup
    {
    }
}
