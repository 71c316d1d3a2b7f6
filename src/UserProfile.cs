using BountyStars.Api.State.Users.Responses;

/// <summary>
/// The signed-in user's profile from the server.
/// </summary>
public class UserProfile
{
    private string _userId;
    private string _bucket;

    public UserProfile(UserProfileResponse response)
    {
        _userId = response.UserId;
        _bucket = response.Bucket;
    }

    public string GetUserID()
    {
        return _userId;
    }

    /// <summary>
    /// The test group the server put the user in.
    /// </summary>
    public string GetBucket()
    {
        return _bucket;
    }
}
