using System.Collections.Generic;
using Rennelor.Tools;

namespace CMS
{
    public class CampaignSystemsData : Dictionary<string, CampaignSystem> { }

    /// <summary>
    /// A star system of the campaign; bounty ranks refer to the system they are played in.
    /// </summary>
    [CMSKey("campaign_systems")]
    public class CampaignSystem : CMSDataGroup
    {
        [CMSField("name")]
        public string Name { get; private set; }
    }
}
