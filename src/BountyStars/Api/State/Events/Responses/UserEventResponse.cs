/*
 * Returns a user's progress in an event: its id, the bounty, cargo, campaign currency, jumps
 * remaining, the system and the systems completed so far.
 */
using System.Collections.Generic;
using BountyStars.Api.State.Campaigns.Responses;

namespace BountyStars.Api.State.Events.Responses
{
    public class UserEventResponse
    {
        public string EventId { get; set; }
        public Bounties.Responses.BountyResponse Bounty { get; set; }
        public IEnumerable<CargoResponse> Cargo { get; set; }
        public int CampaignCurrency { get; set; }
        public int JumpsRemaining { get; set; }
        public string System { get; set; }
        public IEnumerable<string> CompletedSystems { get; set; }
    }
}
