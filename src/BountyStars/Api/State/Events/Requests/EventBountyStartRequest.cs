/*
 * Starts a bounty inside an event by wrapping a normal start request with a system id.
 */
using BountyStars.Api.State.Bounties.Requests;

namespace BountyStars.Api.State.Events.Requests
{
    public class EventBountyStartRequest
    {
        public string SystemId { get; set; }
        public BountyStartRequest StartRequest { get; set; }
    }
}
