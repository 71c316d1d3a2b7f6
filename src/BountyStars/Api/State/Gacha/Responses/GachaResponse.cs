/*
 * Returns a gacha result as a reward, together with the user profile and quest progress.
 */
namespace BountyStars.Api.State.Gacha.Responses
{
    public class GachaResponse
    {
        public State.Rewards.Responses.RewardResponse GachaResultResponse { get; set; }
        public State.Users.Responses.UserProfileResponse UserProfileResponse { get; set; }
        public Quests.Responses.QuestsUpdateResponse QuestsUpdate { get; set; }
    }
}
