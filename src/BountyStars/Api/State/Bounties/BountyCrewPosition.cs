/*
 * Crew positions in a bounty: Mothership, then Ship1 to Ship3, valued 0 to 3.
 */
namespace BountyStars.Api.State.Bounties
{
    public enum BountyCrewPosition
    {
        Mothership,
        Ship1,
        Ship2,
        Ship3
    }
}
