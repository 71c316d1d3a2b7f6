/*
 * Returns a gacha game with its id, start and end times as DateTimeOffset values with a UTC
 * offset, its banners and payment options, and its order among games.
 */
using System.Collections.Generic;

namespace BountyStars.Api.State.Gacha.Responses
{
    public class GachaGameResponse
    {
        public string Id { get; set; }
        public System.DateTimeOffset StartTime { get; set; }
        public System.DateTimeOffset EndTime { get; set; }
        public List<GachaBannerResponse> Banners { get; set; }
        public List<GachaPaymentOptionResponse> PaymentOptions { get; set; }
        public int GachaOrder { get; set; }
    }
}
