/*
 * Returns one clue id together with the node it sits on.
 */
namespace BountyStars.Api.State.Bounties.Responses
{
    public class ClueResponse
    {
        public int NodeId { get; set; }
        public string ClueId { get; set; }
    }
}
