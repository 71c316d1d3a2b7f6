/*
 * Carries the black box items, the list of bounty steps and the final outcome when a bounty
 * completes.
 */
using System.Collections.Generic;

namespace BountyStars.Api.State.Bounties.Requests
{
	public class BountyCompleteRequest
	{
		public List<BountyBlackBoxItem> BlackBoxItems { get; set; }
		public List<BountyStepRequest> BountySteps { get; set; }
		public BountyOutcome BountyOutcome { get; set; }
	}
}
