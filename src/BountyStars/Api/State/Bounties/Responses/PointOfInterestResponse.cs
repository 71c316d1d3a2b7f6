/*
 * Returns a point of interest's node, type, theme id and the turns until it next moves.
 */
namespace BountyStars.Api.State.Bounties.Responses
{
    public class PointOfInterestResponse
    {
        public int NodeId { get; set; }

        public string PointOfInterestType { get; set; }

        public string ThemeId { get; set; }

        public int TurnsUntilNextMove { get; set; }
    }
}
