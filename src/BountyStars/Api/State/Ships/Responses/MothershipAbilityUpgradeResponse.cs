/*
 * The answer PurchaseMothershipAbilityUpgrade hands to its callback: the profile, the mothership
 * at its new rarity and the quests the change moved on.
 */
using BountyStars.Api.State.Quests.Responses;
using BountyStars.Api.State.Users.Responses;

namespace BountyStars.Api.State.Ships.Responses
{
    /// <summary>
    /// As ShipAbilityUpgradeResponse, for the mothership.
    /// </summary>
    public class MothershipAbilityUpgradeResponse
    {
        public UserProfileResponse UserProfileResponse { get; set; }
        public ShipResponse MothershipResponse { get; set; }
        public QuestsUpdateResponse QuestsUpdate { get; set; }
    }
}
