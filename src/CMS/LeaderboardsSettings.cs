using Rennelor.Tools;

namespace CMS
{
    /// <summary>
    /// Leaderboard settings, one object: the bounty rank that unlocks the leaderboards.
    /// </summary>
    [CMSKey("leaderboards_settings")]
    public class LeaderboardsSettings : CMSDataGroup
    {
        [CMSField("minimum_bounty_rank")]
        public int MinimumBountyRank { get; private set; }
    }
}
