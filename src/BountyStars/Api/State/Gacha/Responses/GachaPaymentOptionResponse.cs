/*
 * Returns a payment option's hard currency cost, cycle count and description.
 */
namespace BountyStars.Api.State.Gacha.Responses
{
    public class GachaPaymentOptionResponse
    {
        public int HardCurrencyCost { get; set; }
        public int CycleCount { get; set; }
        public string Description { get; set; }
    }
}
