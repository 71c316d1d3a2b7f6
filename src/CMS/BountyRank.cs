using System.Collections.Generic;
using Rennelor.Tools;

namespace CMS
{
    public class BountyRanksData : Dictionary<string, BountyRank> { }

    /// <summary>
    /// One bounty rank level and the system it is played in.
    /// </summary>
    [CMSKey("bounty_ranks")]
    public class BountyRank : CMSDataGroup
    {
        [CMSField("rank_level")]
        public int RankLevel { get; private set; }

        [CMSField("system")]
        [CMSReference]
        public CampaignSystem System { get; private set; }
    }

    public static class BountyRankUtils
    {
        /// <summary>
        /// The rank whose RankLevel is the given level; null when none is.
        /// </summary>
        public static BountyRank FindBountyRankForBountyRankLevel(BountyRanksData data, int bountyRankLevel)
        {
            foreach (BountyRank bountyRank in data.Values)
            {
                if (bountyRank.RankLevel == bountyRankLevel)
                {
                    return bountyRank;
                }
            }
            return null;
        }
    }
}
