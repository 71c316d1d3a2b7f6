using System;

namespace BountyStars.Api.State.Users.Responses
{
    /// <summary>
    /// A queued pack carries no expiry; it runs for its content Duration from UnlockedDate.
    /// </summary>
    public class QueuedStarterPackResponse
    {
        public string ContentId { get; set; }
        public DateTimeOffset UnlockedDate { get; set; }
    }
}
