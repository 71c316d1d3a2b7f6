/*
 * Reports service state as two strings, a status and a message.
 */
namespace BountyStars.Api.State.Meta.Responses
{
    public class ServiceStatusResponse
    {
        public string Status { get; set; }

        public string StatusMessage { get; set; }
    }
}
