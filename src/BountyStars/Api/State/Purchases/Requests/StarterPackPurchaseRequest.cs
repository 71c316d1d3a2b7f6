/*
 * Request naming the starter pack content by a single string id.
 */
namespace BountyStars.Api.State.Purchases.Requests
{
    public class StarterPackPurchaseRequest
    {
        public string StarterPackContentId { get; set; }
    }
}
