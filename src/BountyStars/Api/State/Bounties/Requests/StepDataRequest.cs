/*
 * Carries the result of one bounty step: the outcome, a decision, a reward, crew and ship status
 * keyed by position, map changes, discovered clues, cargo added and removed, and temporary crew.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using BountyStars.Api.State.Campaigns.Requests;

namespace BountyStars.Api.State.Bounties.Requests
{
    public class StepDataRequest
    {
        /// <summary>
        /// The four lists start empty, so a step with no clues, cargo changes or temporary crew
        /// still sends empty lists; the two dictionaries, NodeMap, CurrentNode and UpdatedNodes
        /// have no default and may be null.
        /// </summary>
        public StepDataRequest()
        {
            CluesDiscovered = new List<string>();
            AddCargo = new List<CargoRequest>();
            RemoveCargo = new List<CargoRequest>();
            TemporaryCrew = new List<TemporaryCrewMemberRequest>();
        }

        [Required]
        public int RollCount { get; set; }
        [Required]
        public BountyStepOutcome Outcome { get; set; }
        public string Decision { get; set; }
        public BountyRewardRequest Reward { get; set; }
        /// <summary>
        /// Keyed by BountyCrewPosition here, while the response form keys the same status by
        /// string.
        /// </summary>
        public Dictionary<BountyCrewPosition, int> CrewStatus { get; set; }
        public Dictionary<BountyCrewPosition, int> ShipStatus { get; set; }
        public NodeMapRequest NodeMap { get; set; }
        public NodeRequest CurrentNode { get; set; }
        public List<NodeRequest> UpdatedNodes { get; set; }
        public List<string> CluesDiscovered { get; set; }
        public List<CargoRequest> AddCargo { get; set; }
        public List<CargoRequest> RemoveCargo { get; set; }
        public List<TemporaryCrewMemberRequest> TemporaryCrew { get; set; }
    }
}
