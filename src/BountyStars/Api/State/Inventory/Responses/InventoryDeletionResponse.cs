using System.Collections.Generic;

namespace BountyStars.Api.State.Inventory.Responses
{
    /// <summary>
    /// Keep track of all enventoried items has been deleted for the user
    /// </summary>
    public class InventoryDeletionResponse
    {
        /// <summary>
        /// List of evolution item IDs
        /// </summary>
        public List<string> EvoItemsDeleted { get; set; }

        /// <summary>
        /// List of XP item IDs
        /// </summary>
        public List<string> XpItemsDeleted { get; set; }

        /// <summary>
        /// List of schematic IDs
        /// </summary>
        public List<string> SchematicsDeleted { get; set; }

        /// <summary>
        /// List of golden schematic IDs
        /// </summary>
        public List<string> GoldenSchematicsDeleted { get; set; }
    }
}
