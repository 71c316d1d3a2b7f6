/*
 * Returns a campaign's state: whether it is active, the current bounty and bounty rank, campaign
 * currency, cargo, jumps remaining, previous bounties, roll count, seed, streak, and the crew and
 * ships out of action.
 */
using System.Collections.Generic;

namespace BountyStars.Api.State.Campaigns.Responses
{
    public class CampaignResponse
    {
        public bool Active { get; set; }
        public Bounties.Responses.BountyResponse Bounty { get; set; }
        public int BountyRank { get; set; }
        public int CampaignCurrency { get; set; }
        public IEnumerable<CargoResponse> Cargo { get; set; }
        public int JumpsRemaining { get; set; }
        public List<PreviousBountyResponse> PreviousBounties { get; set; }
        public int RollCount { get; set; }
        public int Seed { get; set; }
        public int Streak { get; set; }
        public List<string> CrewOutOfAction { get; set; }
        public List<string> ShipsOutOfAction { get; set; }
    }
}
