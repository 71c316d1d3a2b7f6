/*
 * Six shop discount levels, EyeWatering as 0 through None as 5.
 */
namespace BountyStars.Api.State.Bounties
{
    public enum ShopNodeDiscount
    {
        EyeWatering,
        Expensive,
        High,
        Medium,
        Low,
        None
    }
}
