using Rennelor.Tools;

namespace CMS
{
    /// <summary>
    /// Campaign settings, one object: what every bounty gives on top of its sector's jumps and
    /// credits.
    /// </summary>
    [CMSKey("campaign_settings")]
    public class CampaignSettings : CMSDataGroup
    {
        [CMSField("base_jumps_gained_per_bounty")]
        public int BaseJumpsGainedPerBounty { get; private set; }

        [CMSField("base_credits_gained_per_bounty")]
        public int BaseCreditsGainedPerBounty { get; private set; }
    }
}
