/*
 * Settings for an app rating prompt under "rate_my_app": a store link for each platform, an
 * integer Version, and three thresholds for bounty rank, system level and bounty streak. Nothing
 * in this class combines the thresholds.
 */
using Rennelor.Tools;

namespace CMS
{
    [CMSKey("rate_my_app")]
    public class RateMyAppSettings : CMSDataGroup
    {
        [CMSField("ios_url")]
        public string iOSUrl { get; private set; }

        [CMSField("android_url")]
        public string AndroidUrl { get; private set; }

        [CMSField("version")]
        public int Version { get; private set; }

        [CMSField("bounty_rank_to_reach")]
        public int BountyRankToReach { get; private set; }

        [CMSField("system_level_to_reach")]
        public int SystemLevelToReach { get; private set; }

        [CMSField("bounty_streak_to_reach")]
        public int BountyStreakToReach { get; private set; }

    }
}
