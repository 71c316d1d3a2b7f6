/*
 * Describes a bounty's full state: whether it is active, its appearance, seed and sector, the node
 * map with start and current node, recorded steps, crew, jumps used, intel, rewards, temporary
 * crew, discovered clues, mercenaries and a unique id.
 */
using System.Collections.Generic;

namespace BountyStars.Api.State.Bounties.Responses
{
    public class BountyResponse
    {
        public bool Active { get; set; }
        public BountyAppearanceResponse BountyAppearance { get; set; }
        public int Intel { get; set; }
        public NodeMapResponse NodeMap { get; set; }
        public BountyRewardResponse Rewards { get; set; }
        public int RollCount { get; set; }
        public string SectorId { get; set; }
        public int Seed { get; set; }
        public int StartNodeId { get; set; }
        public int CurrentNodeId { get; set; }
        public List<BountyStepResponse> BountySteps { get; set; }
        /// <summary>
        /// Kept apart from BountySteps, so this number need not match the list's count.
        /// </summary>
        public int LatestBountyStep { get; set; }
        public BountyCrewResponse BountyCrew { get; set; }
        public int JumpsUsed { get; set; }
        public List<TemporaryCrewMemberResponse> TemporaryCrew { get; set; }
        public List<string> CluesDiscovered { get; set; }
        public List<GeneratedMercenaryResponse> Mercenaries { get; set; }
        public string UniqueId { get; set; }
    }
}
