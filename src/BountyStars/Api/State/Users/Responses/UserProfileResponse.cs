namespace BountyStars.Api.State.Users.Responses
{
    /// <summary>
    /// The user's profile as the server sends it back after a change.
    /// </summary>
    public class UserProfileResponse
    {
        public string UserId { get; set; }
        public string Bucket { get; set; }
    }
}
