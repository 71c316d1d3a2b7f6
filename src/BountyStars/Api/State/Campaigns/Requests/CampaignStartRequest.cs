/*
 * Starts a campaign at a chosen rank, declared by Range as at least 1.
 */
using System.ComponentModel.DataAnnotations;

namespace BountyStars.Api.State.Campaigns.Requests
{
    public class CampaignStartRequest
    {
        [Range(1, int.MaxValue)]
        [Required]
        public int RankSelected { get; set; }
    }
}
