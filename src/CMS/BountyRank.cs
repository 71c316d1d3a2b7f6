using System.Collections.Generic;
using Rennelor.Tools;

namespace CMS
{
    public class BountyRanksData : Dictionary<string, BountyRank> { }

    /// <summary>
    /// One bounty rank level and the campaign system the player hunts in at that level.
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

    public class BountyRankUtils
    {
        /// <summary>
        /// The rank whose level is exactly bountyRankLevel, or null when none is.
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
