/*
 * Returns the reward given when a bounty ends.
 */
namespace BountyStars.Api.State.Bounties.Responses
{
    public class BountyEndResponse
    {
        public State.Rewards.Responses.RewardResponse RewardResponse { get; set; }
    }
}
