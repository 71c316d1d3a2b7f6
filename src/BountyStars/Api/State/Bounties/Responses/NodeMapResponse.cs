/*
 * Returns a bounty's map with its nodes, shops, zones, points of interest and clues.
 */
using System.Collections.Generic;

namespace BountyStars.Api.State.Bounties.Responses
{
    public class NodeMapResponse
    {
        /// <summary>
        /// The request form calls this BountyLocationNodeId; unlike the request, none of these
        /// lists has a default.
        /// </summary>
        public int BountyLocation { get; set; }
        public List<NodeResponse> Map { get; set; }
        public List<ShopNodeResponse> Shops { get; set; }
        public List<ZoneResponse> Zones { get; set; }
        public List<PointOfInterestResponse> PointsOfInterest { get; set; }
        public List<ClueResponse> Clues { get; set; }
    }
}
