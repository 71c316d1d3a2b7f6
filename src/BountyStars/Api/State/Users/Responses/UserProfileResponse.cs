namespace BountyStars.Api.State.Users.Responses
{
    /// <summary>
    /// The user's profile as the server sends it back after a change.
    /// </summary>
    public class UserProfileResponse
    {
        public string UserId { get; set; }
        public string Bucket { get; set; }
        public int BountyRank { get; set; }
        public int SoftCurrency { get; set; }
        public int HardCurrency { get; set; }
    }
}
