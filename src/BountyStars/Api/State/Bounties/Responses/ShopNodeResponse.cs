/*
 * Returns a shop on a node with its type, scenario id, discount and offered mercenaries, in the
 * same shape as the request form.
 */
using System.Collections.Generic;

namespace BountyStars.Api.State.Bounties.Responses
{
    public class ShopNodeResponse
    {
        public int NodeId { get; set; }

        public string ShopType { get; set; }

        public string ScenarioId { get; set; }

        public ShopNodeDiscount Discount { get; set; }

        public List<GeneratedMercenaryResponse> Mercenaries { get; set; }
    }
}
