/*
 * Request carrying a single pack identifier string for a black-box purchase.
 */
namespace BountyStars.Api.State.Inventory.Requests
{
    public class BlackBoxPurchaseRequest
    {
        public string BlackBoxPackId { get; set; }
    }
}
