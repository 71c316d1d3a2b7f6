/*
 * Lists a user's inventory as four string lists, in the same four categories as
 * InventoryDeletionRequest: Evo items, XP items, schematics and golden schematics.
 */
using System.Collections.Generic;

namespace BountyStars.Api.State.Inventory.Responses
{
    public class UserInventoryResponse
    {
        public List<string> ItemsEvoList { get; set; }

        public List<string> ItemsXpList { get; set; }

        public List<string> SchematicList { get; set; }

        public List<string> SchematicGoldenList { get; set; }
    }
}
