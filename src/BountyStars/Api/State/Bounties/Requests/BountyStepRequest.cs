/*
 * Describes one bounty step at a map node, with its step type, optional step data and roll count.
 */
using System.ComponentModel.DataAnnotations;

namespace BountyStars.Api.State.Bounties.Requests
{
    public class BountyStepRequest
    {
        [Required]
        public int StepId { get; set; }
        [Required]
        public int NodeId { get; set; }
        [Required]
        public BountyStepType StepType { get; set; }
        /// <summary>
        /// StepData has no Required mark, so it may be null.
        /// </summary>
        public StepDataRequest StepData { get; set; }
        [Required]
        public int RollCount { get; set; }
    }
}
