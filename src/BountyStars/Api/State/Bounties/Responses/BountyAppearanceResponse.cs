namespace BountyStars.Api.State.Bounties.Responses
{
    /// <summary>
    /// Mirrors BountyAppearanceRequest field for field.
    /// </summary>
    public class BountyAppearanceResponse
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
