/*
 * Pairs a cargo type with a content id for one black box item.
 */
using BountyStars.Api.State.Campaigns;

namespace BountyStars.Api.State.Bounties.Requests
{
    public class BountyBlackBoxItem
    {
        public CargoType Type { get; set; }
        public string ContentId { get; set; }
    }
}
