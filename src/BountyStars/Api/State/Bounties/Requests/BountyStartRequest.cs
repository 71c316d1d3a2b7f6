/*
 * Bundles what starting a bounty needs: its appearance, the crew selection, the node map, the
 * sector id and a roll count.
 */
using BountyStars.Api.State.Crew.Requests;

namespace BountyStars.Api.State.Bounties.Requests
{
    public class BountyStartRequest
    {
        public BountyAppearanceRequest Appearance { get; set; }
        public CrewSelectionRequest CrewSelection { get; set; }
        public NodeMapRequest NodeMap { get; set; }
        public string SectorId { get; set; }
        public int CampaignRollCount { get; set; }
    }
}
