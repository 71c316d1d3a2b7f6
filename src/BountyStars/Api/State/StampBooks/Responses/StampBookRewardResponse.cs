namespace BountyStars.Api.State.StampBooks.Responses
{
    /// <summary>
    /// A stamp book reward the user has collected.
    /// </summary>
    public class StampBookRewardResponse
    {
    }
}
