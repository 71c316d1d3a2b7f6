/*
 * One past leaderboard result: rank, score, league, leaderboard id and percentile. Rank and score
 * are long; percentile is an int.
 */
namespace BountyStars.Api.State.Leaderboards.Responses
{
    public class LeaderboardHistoryResponse
    {
        public long Rank { get; set; }

        public long Score { get; set; }

        public string League { get; set; }

        public string LeaderboardId { get; set; }

        public int Percentile { get; set; }
    }
}
