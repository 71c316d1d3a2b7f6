/*
 * Lists the cargo items, by type and content id, to discard.
 */
using System.Collections.Generic;

namespace BountyStars.Api.State.Campaigns.Requests
{
    public class CampaignTrashCargoRequest
    {
        public List<CargoRequest> CargoItems { get; set; }
    }
}
