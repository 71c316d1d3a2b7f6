/*
 * Pairs a ship id and its hit points with a crew id and its hit points.
 */
namespace BountyStars.Api.State.Crew.Requests
{
    public class CrewSelectionShipRequest
    {
        public string ShipId { get; set; }
        public int ShipHp { get; set; }
        public string CrewId { get; set; }
        public int CrewHp { get; set; }
    }
}
