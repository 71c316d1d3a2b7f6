/*
 * Pairs an error contract with debug details about an exception.
 */
namespace BountyStars.Api.State.Errors.Responses
{
    public class ErrorResponse
    {
        public Error Error { get; set; }
        public DebugInfo DebugInfo { get; set; }
    }
}
