namespace BountyStars.Api.State.Sessions.Responses
{
    /// <summary>
    /// The session that applies after an identity change.
    /// </summary>
    public class SessionDataResponse
    {
    }
}
