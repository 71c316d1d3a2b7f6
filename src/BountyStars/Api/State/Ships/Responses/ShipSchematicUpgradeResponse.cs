using BountyStars.Api.State.Inventory.Responses;
using BountyStars.Api.State.Quests.Responses;
using BountyStars.Api.State.Users.Responses;

namespace BountyStars.Api.State.Ships.Responses
{
    /// <summary>
    /// The profile after paying, the ship with the schematic installed and the inventory without
    /// it; QuestsUpdate is null when the server moved no quest on.
    /// </summary>
    public class ShipSchematicUpgradeResponse
    {
        public UserProfileResponse UserProfileResponse { get; set; }
        public ShipResponse ShipResponse { get; set; }
        public UserInventoryResponse UserInventoryResponse { get; set; }
        public QuestsUpdateResponse QuestsUpdate { get; set; }
    }
}
