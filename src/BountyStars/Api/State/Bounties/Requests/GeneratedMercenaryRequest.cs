/*
 * Describes one mercenary offered in a shop: its slot order, content id, level, hit points,
 * campaign currency price and whether it was bought.
 */
using System.ComponentModel.DataAnnotations;

namespace BountyStars.Api.State.Bounties.Requests
{
    public class GeneratedMercenaryRequest
    {
        /// <summary>
        /// Range(0, 3) declares four slot positions, 0 through 3.
        /// </summary>
        [Required]
        [Range(0, 3)]
        public int ShopOrder { get; set; }
        public string ContentId { get; set; }
        [Required]
        public int Level { get; set; }
        [Required]
        public int Hp { get; set; }
        [Required]
        public int CampaignCurrencyCost { get; set; }
        [Required]
        public bool HasBeenPurchased { get; set; }
    }
}
