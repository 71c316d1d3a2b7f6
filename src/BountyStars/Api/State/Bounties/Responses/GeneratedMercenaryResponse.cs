/*
 * Returns a shop mercenary with slot order, content id, level, hit points, price and purchase
 * state; the request's Range mark is absent here.
 */
namespace BountyStars.Api.State.Bounties.Responses
{
    public class GeneratedMercenaryResponse
    {
        public int ShopOrder { get; set; }
        public string ContentId { get; set; }
        public int Level { get; set; }
        public int Hp { get; set; }
        public int CampaignCurrencyCost { get; set; }
        public bool HasBeenPurchased { get; set; }
    }
}
