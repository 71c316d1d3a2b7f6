/*
 * Returns the results of completing an event bounty in the same shape as the campaign bounty
 * completion response, except that it holds the user's event state instead of a campaign and names
 * quest progress QuestsUpdate.
 */
using System.Collections.Generic;
using BountyStars.Api.State.Users.Responses;

namespace BountyStars.Api.State.Events.Responses
{
    public class EventBountyCompleteResponse
    {
        public State.Rewards.Responses.RewardResponse BountyReward { get; set; }
        public int CrewXp { get; set; }
        public State.Rewards.Responses.RewardResponse RankReward { get; set; }
        public UserProfileResponse User { get; set; }
        public int Xp { get; set; }
        public UserEventResponse Event { get; set; }
        public long LeaderboardRank { get; set; }
        public string LeaderboardLeague { get; set; }
        public IEnumerable<Messages.Responses.MessageResponse> PromotionMessages { get; set; }
        public int LeaderboardPercentile { get; set; }
        public Quests.Responses.QuestsUpdateResponse QuestsUpdate { get; set; }
    }
}
