/*
 * Describes one bounty crew slot: a ship and its hit points, a crew member and its hit points, and
 * a temporary crew member's content id, instance id and hit points.
 */
namespace BountyStars.Api.State.Bounties.Responses
{
    public class BountyCrewMemberResponse
    {
        public string ShipId { get; set; }
        public int ShipHp { get; set; }
        public string CrewId { get; set; }
        public int CrewHp { get; set; }
        public string TemporaryCrewContentId { get; set; }
        public string TemporaryCrewInstanceId { get; set; }
        public int TemporaryCrewHp { get; set; }
    }
}
