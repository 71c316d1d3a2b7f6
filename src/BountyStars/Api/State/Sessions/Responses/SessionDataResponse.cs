namespace BountyStars.Api.State.Sessions.Responses
{
    /// <summary>
    /// A session: the access key and secret that sign its calls, and the user's bucket.
    /// </summary>
    public class SessionDataResponse
    {
        public string AccessKey { get; set; }
        public string AccessSecret { get; set; }
        public string Bucket { get; set; }
    }
}
