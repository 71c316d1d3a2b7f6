namespace BountyStars.Api.State.Bounties.Requests
{
    /// <summary>
    /// Mirrors BountyAppearanceResponse field for field; keep the two in step.
    /// </summary>
    public class BountyAppearanceRequest
    {
        /// <summary>
        /// Bounty pursue Mothership type: SP1, etc.
        /// </summary>
        public string SpeciesId { get; set; }
        /// <summary>
        /// The random seed to initialize the Bounty Appearance
        /// </summary>
        public int Seed { get; set; }

        public string CrewBattleEnemyId { get; set; }
    }
}
