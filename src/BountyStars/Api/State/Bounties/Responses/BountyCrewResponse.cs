/*
 * Holds the bounty crew as four slots, the mothership and ships one to three, each in the same
 * member shape.
 */
namespace BountyStars.Api.State.Bounties.Responses
{
    public class BountyCrewResponse
    {
        public BountyCrewMemberResponse MotherShip { get; set; }
        public BountyCrewMemberResponse Ship1 { get; set; }
        public BountyCrewMemberResponse Ship2 { get; set; }
        public BountyCrewMemberResponse Ship3 { get; set; }
    }
}
