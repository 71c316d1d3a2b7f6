/*
 * Places one clue, by its id, on a node of the map.
 */
namespace BountyStars.Api.State.Bounties.Requests
{
    public class ClueRequest
    {
        public int NodeId { get; set; }
        public string ClueId { get; set; }
    }
}
