using System.Collections.Generic;

namespace BountyStars.Api.State.Ships.Requests
{
    /// <summary>
    /// The content ids of the held schematics to install on one ship.
    /// </summary>
    public class ShipSchematicUpgradeRequest
    {
        public List<string> Schematics { get; set; }
    }
}
