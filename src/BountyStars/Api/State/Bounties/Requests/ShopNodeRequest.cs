/*
 * Describes a shop on a map node: its type, scenario id, discount and the mercenaries it offers.
 */
using System.Collections.Generic;

namespace BountyStars.Api.State.Bounties.Requests
{
    public class ShopNodeRequest
    {
        public int NodeId { get; set; }

        public string ShopType { get; set; }

        public string ScenarioId { get; set; }

        public ShopNodeDiscount Discount { get; set; }

        /// <summary>
        /// Has no default and may be null.
        /// </summary>
        public List<GeneratedMercenaryRequest> Mercenaries { get; set; }
    }
}
