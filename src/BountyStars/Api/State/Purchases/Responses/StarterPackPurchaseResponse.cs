/*
 * Purchase result holding a MessageResponse for the gift box and a string naming the next active
 * pack.
 */
using BountyStars.Api.State.Messages.Responses;

namespace BountyStars.Api.State.Purchases.Responses
{
    public class StarterPackPurchaseResponse
    {
        public MessageResponse GiftBoxMessageResponse { get; set; }

        public string NextActivePack { get; set; }
    }
}
