/*
 * Summarizes an earlier bounty of the campaign by appearance, bounty rank and sector id.
 */
namespace BountyStars.Api.State.Campaigns.Responses
{
    public class PreviousBountyResponse
    {
        public Bounties.Responses.BountyAppearanceResponse BountyAppearance { get; set; }
        public int BountyRank { get; set; }
        public string SectorId { get; set; }
    }
}
