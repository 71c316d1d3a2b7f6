/*
 * Returns a banner id with its position in the banner order.
 */
namespace BountyStars.Api.State.Gacha.Responses
{
    public class GachaBannerResponse
    {
        public string BannerId { get; set; }
        public int BannerOrder { get; set; }
    }
}
