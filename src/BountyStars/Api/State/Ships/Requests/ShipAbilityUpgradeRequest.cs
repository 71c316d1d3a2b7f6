namespace BountyStars.Api.State.Ships.Requests
{
    /// <summary>
    /// The rarity a ship is raised to; its four schematics at that rarity must be installed.
    /// </summary>
    public class ShipAbilityUpgradeRequest
    {
        public int RarityLevel { get; set; }
    }
}
