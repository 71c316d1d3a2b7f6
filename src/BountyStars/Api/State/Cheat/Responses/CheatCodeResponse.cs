/*
 * Returns the reward produced by cheat codes together with the user profile.
 */
namespace BountyStars.Api.State.Cheat.Responses
{
    public class CheatCodeResponse
    {
        public State.Rewards.Responses.RewardResponse RewardResponse { get; set; }
        public State.Users.Responses.UserProfileResponse UserProfileResponse { get; set; }
    }
}
