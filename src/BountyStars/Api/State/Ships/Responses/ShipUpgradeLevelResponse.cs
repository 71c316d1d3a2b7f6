namespace BountyStars.Api.State.Ships.Responses
{
    /// <summary>
    /// The upgrade chosen for each stat at one level; a stat not upgraded at this level is null.
    /// </summary>
    public class ShipUpgradeLevelResponse
    {
        public string Armour { get; set; }
        public string Engine { get; set; }
        public string Thruster { get; set; }
        public string Weapon { get; set; }
    }
}
