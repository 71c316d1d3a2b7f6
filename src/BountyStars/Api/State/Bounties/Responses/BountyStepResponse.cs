/*
 * Returns one recorded bounty step with its node, type, step data and roll count, mirroring the
 * request form.
 */
namespace BountyStars.Api.State.Bounties.Responses
{
    public class BountyStepResponse
    {
        public int StepId { get; set; }
        public int NodeId { get; set; }
        public BountyStepType StepType { get; set; }
        public StepDataResponse StepData { get; set; }
        public int RollCount { get; set; }
    }
}
