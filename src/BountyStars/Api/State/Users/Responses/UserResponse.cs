using System.Collections.Generic;
using BountyStars.Api.State.Campaigns.Responses;
using BountyStars.Api.State.Crew.Responses;
using BountyStars.Api.State.Inventory.Responses;
using BountyStars.Api.State.Leaderboards.Responses;
using BountyStars.Api.State.Messages.Responses;
using BountyStars.Api.State.Quests.Responses;
using BountyStars.Api.State.Ships.Responses;
using BountyStars.Api.State.StampBooks.Responses;

namespace BountyStars.Api.State.Users.Responses
{
    /// <summary>
    /// Everything the user fetch brings back: the profile, the mothership and the other ships,
    /// the crew, and the campaign (null before the first campaign starts).
    /// </summary>
    public class UserResponse
    {
        public UserProfileResponse Profile { get; set; }
        public ShipResponse Mothership { get; set; }
        public List<ShipResponse> Ships { get; set; }
        public List<CrewResponse> Crew { get; set; }
        public CampaignResponse Campaign { get; set; }
        public List<QuestResponse> Quests { get; set; }
        public List<StampBookResponse> StampBooks { get; set; }
        public StarterPackResponse StarterPacks { get; set; }
        public List<MessageResponse> Messages { get; set; }
        public UserInventoryResponse Inventory { get; set; }
        public LeaderboardResponse Leaderboard { get; set; }
    }
}
