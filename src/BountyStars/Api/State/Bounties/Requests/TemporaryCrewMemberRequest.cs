/*
 * Describes a temporary crew member by content id, the position it fills, its hit points and
 * level.
 */
namespace BountyStars.Api.State.Bounties.Requests
{
    public class TemporaryCrewMemberRequest
    {
        public string ContentId { get; set; }
        public BountyCrewPosition Position { get; set; }
        public int Hp { get; set; }
        public int Level { get; set; }
    }
}
