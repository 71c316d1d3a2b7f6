/*
 * The answer PurchaseGoldenSchematicUpgrade hands to its callback. Unlike the mothership ability
 * answer it also carries the inventory, since the installed golden schematics are taken out of it.
 */
using BountyStars.Api.State.Inventory.Responses;
using BountyStars.Api.State.Quests.Responses;
using BountyStars.Api.State.Users.Responses;

namespace BountyStars.Api.State.Ships.Responses
{
    /// <summary>
    /// As ShipSchematicUpgradeResponse, for the mothership.
    /// </summary>
    public class MothershipSchematicUpgradeResponse
    {
        public UserProfileResponse UserProfileResponse { get; set; }
        public ShipResponse MothershipResponse { get; set; }
        public UserInventoryResponse UserInventoryResponse { get; set; }
        public QuestsUpdateResponse QuestsUpdate { get; set; }
    }
}
