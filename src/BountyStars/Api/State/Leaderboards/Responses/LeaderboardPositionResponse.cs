/*
 * One entry in a leaderboard listing, giving a player's rank, score, name, id and league, plus a
 * separate int BountyRank.
 */
namespace BountyStars.Api.State.Leaderboards.Responses
{
    public class LeaderboardPositionResponse
    {
        public long Rank { get; set; }

        public long Score { get; set; }

        public string UserName { get; set; }

        public string UserId { get; set; }

        public string League { get; set; }

        public int BountyRank { get; set; }
    }
}
