/*
 * Returns a step's decision, reward and outcome, with crew and ship status keyed by string rather
 * than by position as in the request.
 */
using System.Collections.Generic;

namespace BountyStars.Api.State.Bounties.Responses
{
    public class StepDataResponse
    {   
        public string Decision { get; set; }
        public BountyRewardResponse Reward { get; set; }
        public BountyStepOutcome Outcome { get; set; }
        public Dictionary<string, int> CrewStatus { get; set; }
        public Dictionary<string, int> ShipStatus { get; set; }
    }
}
