namespace BountyStars.Api.State.Ships.Requests
{
    /// <summary>
    /// The rarity the mothership is raised to.
    /// </summary>
    public class MothershipAbilityUpgradeRequest
    {
        public int RarityLevel { get; set; }
    }
}
