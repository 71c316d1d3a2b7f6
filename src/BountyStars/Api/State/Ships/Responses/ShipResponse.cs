using System.Collections.Generic;

namespace BountyStars.Api.State.Ships.Responses
{
    /// <summary>
    /// One owned ship. Upgrades are keyed by upgrade level, from 2 upward.
    /// </summary>
    public class ShipResponse
    {
        public string InstanceId { get; set; }
        public string ContentId { get; set; }
        public int RarityUpgradeLevel { get; set; }
        public Dictionary<int, ShipUpgradeLevelResponse> Upgrades { get; set; }
    }
}
