using BountyStars.Api.State.Users.Responses;
using UnityEngine;

/// <summary>
/// The signed-in user's profile from the server.
/// </summary>
public class UserProfile
{
    private const string NotedRankPrefsKey = "noted_bounty_rank";

    private string _userId;
    private string _bucket;
    private int _bountyRankLevel;
    private int _coins;
    private int _solars;

    public UserProfile(UserProfileResponse response)
    {
        _userId = response.UserId;
        _bucket = response.Bucket;
        _bountyRankLevel = response.BountyRank;
        _coins = response.SoftCurrency;
        _solars = response.HardCurrency;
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

    public int GetBountyRankLevel()
    {
        return _bountyRankLevel;
    }

    /// <summary>
    /// True when the bounty rank went up since it was last asked about on this device; the rank
    /// is noted in PlayerPrefs as it is asked, so each promotion reads as recent once. The first
    /// time, with nothing noted, is no promotion.
    /// </summary>
    public bool IsRecentPromotion()
    {
        bool promoted = PlayerPrefs.HasKey(NotedRankPrefsKey) && _bountyRankLevel > PlayerPrefs.GetInt(NotedRankPrefsKey);
        PlayerPrefs.SetInt(NotedRankPrefsKey, _bountyRankLevel);
        return promoted;
    }

    /// <summary>
    /// The soft currency.
    /// </summary>
    public int GetCoins()
    {
        return _coins;
    }

    /// <summary>
    /// The hard currency.
    /// </summary>
    public int GetSolars()
    {
        return _solars;
    }
}
