/*
 * The pack on offer now; unlike a queued pack, it carries its own expiry.
 */
using System;

namespace BountyStars.Api.State.Users.Responses
{
    public class CurrentStarterPackResponse
    {
        public string ContentId { get; set; }
        public DateTimeOffset UnlockedDate { get; set; }
        public DateTimeOffset ExpiryDate { get; set; }
    }
}
