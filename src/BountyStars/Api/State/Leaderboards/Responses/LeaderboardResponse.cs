/*
 * Combines the user's own rank, score, league and percentile with two lists. One holds top-player
 * entries (LeaderboardPositionResponse) and the other holds past results
 * (LeaderboardHistoryResponse).
 */
using System.Collections.Generic;

namespace BountyStars.Api.State.Leaderboards.Responses
{
    public class LeaderboardResponse
    {
        public long UserRank { get; set; }

        public long UserScore { get; set; }

        public string UserLeague { get; set; }

        public int UserPercentile { get; set; }

        public List<LeaderboardPositionResponse> TopPlayers { get; set; }

        public List<LeaderboardHistoryResponse> LeaderboardHistory { get; set; }
    }
}
