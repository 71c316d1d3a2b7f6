using Rennelor.Tools;

namespace CMS
{
    public class CampaignSystemsData : System.Collections.Generic.Dictionary<string, CampaignSystem> { }

    /// <summary>
    /// A star system of the campaign; bounty ranks refer to one each.
    /// </summary>
    [CMSKey("campaign_systems")]
    public class CampaignSystem : CMSDataGroup
    {
        [CMSField("name")]
        public string Name { get; private set; }
    }
}
