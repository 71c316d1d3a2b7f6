using System.Collections.Generic;

namespace BountyStars.Api.State.Ships.Requests
{
    /// <summary>
    /// The content ids of the held golden schematics to install on the mothership.
    /// </summary>
    public class MothershipSchematicUpgradeRequest
    {
        public List<string> GoldenSchematics { get; set; }
    }
}
