/*
 * Describes a bounty's map as a list of nodes plus the shops, zones, points of interest and clues
 * placed on them, each referring to nodes by id, and the node holding the bounty.
 */
using System.Collections.Generic;

namespace BountyStars.Api.State.Bounties.Requests
{
    public class NodeMapRequest
    {	
        /// <summary>
        /// Lists start empty, so a map with no shops, zones, points of interest or clues still
        /// yields empty lists instead of null.
        /// </summary>
        public NodeMapRequest()
        {
            Map = new List<NodeRequest>();
            Shops = new List<ShopNodeRequest>();
            Zones = new List<ZoneRequest>();
            PointsOfInterest = new List<PointOfInterestRequest>();
            Clues = new List<ClueRequest>();
        }
        public int BountyLocationNodeId { get; set; }
        public List<NodeRequest> Map { get; set; }
        public List<ShopNodeRequest> Shops { get; set; }
        public List<ZoneRequest> Zones { get; set; }
        public List<PointOfInterestRequest> PointsOfInterest { get; set; }
        public List<ClueRequest> Clues { get; set; }
    }
}
