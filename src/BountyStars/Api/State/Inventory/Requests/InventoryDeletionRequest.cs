using System.Collections.Generic;

namespace BountyStars.Api.State.Inventory.Requests
{
    /// <summary>
    /// List of all enventoried items to be deleted
    /// </summary>
    public class InventoryDeletionRequest
    {
        /// <summary>
        /// Each list holds item IDs of one kind; the reply reports deletions per kind in matching
        /// lists.
        /// </summary>
        public List<string> EvoItems { get; set; }

        public List<string> XpItems { get; set; }

        public List<string> Schematics { get; set; }

        public List<string> GoldenSchematics { get; set; }
    }
}
