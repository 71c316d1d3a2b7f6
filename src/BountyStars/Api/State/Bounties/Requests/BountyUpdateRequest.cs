/*
 * Sends a batch of bounty steps as an update to a bounty.
 */
using System.Collections.Generic;

namespace BountyStars.Api.State.Bounties.Requests
{
    public class BountyUpdateRequest
    {
        public List<BountyStepRequest> BountySteps { get; set; }
    }
}
