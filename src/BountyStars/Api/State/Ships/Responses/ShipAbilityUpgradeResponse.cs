using BountyStars.Api.State.Quests.Responses;
using BountyStars.Api.State.Users.Responses;

namespace BountyStars.Api.State.Ships.Responses
{
    /// <summary>
    /// The profile after paying and the ship at its new rarity; QuestsUpdate is null when the
    /// server moved no quest on.
    /// </summary>
    public class ShipAbilityUpgradeResponse
    {
        public UserProfileResponse UserProfileResponse { get; set; }
        public ShipResponse ShipResponse { get; set; }
        public QuestsUpdateResponse QuestsUpdate { get; set; }
    }
}
