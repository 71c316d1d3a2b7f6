/*
 * Returns what a bounty completion yields: the bounty and rank rewards, crew xp and xp, the user
 * profile and campaign, leaderboard rank, league and percentile, promotion messages and quest
 * progress.
 */
using System.Collections.Generic;
namespace BountyStars.Api.State.Bounties.Responses
{
    public class BountyCompleteResponse
    {
        public State.Rewards.Responses.RewardResponse BountyReward { get; set; }
        public int CrewXp { get; set; }
        public State.Rewards.Responses.RewardResponse RankReward { get; set; }
        public Users.Responses.UserProfileResponse User { get; set; }
        public int Xp { get; set; }
        public Campaigns.Responses.CampaignResponse Campaign { get; set; }
        public long LeaderboardRank { get; set; }
        public string LeaderboardLeague { get; set; }
        public IEnumerable<Messages.Responses.MessageResponse> PromotionMessages { get; set; }
        public int LeaderboardPercentile { get; set; }
        public Quests.Responses.QuestsUpdateResponse Quests { get; set; }
    }
}
