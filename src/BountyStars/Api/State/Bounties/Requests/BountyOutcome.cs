/*
 * Two bounty outcomes, Win as 0 and Lose as 1.
 */
namespace BountyStars.Api.State.Bounties.Requests
{
    public enum BountyOutcome
    {
        Win,
        Lose
    }
}
