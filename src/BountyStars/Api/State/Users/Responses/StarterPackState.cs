/*
 * Starter pack states; Queued has no explicit value and follows Purchased as 4.
 */
namespace BountyStars.Api.State.Users.Responses
{
    public enum StarterPackState
    {
        Unknown = 0,
        Active = 1,
        Expired = 2,
        Purchased = 3,
        Queued
    }
}
