using BountyStars.Api.State.Leaderboards.Responses;

/// <summary>
/// The user's own standing on the leaderboards: the league (null while unranked) and the rank
/// in it.
/// </summary>
public class LeaderboardsData
{
    public CMS.League League { get; private set; }
    public long Rank { get; private set; }

    /// <summary>
    /// A null answer, or one without a league, is unranked.
    /// </summary>
    public LeaderboardsData(LeaderboardResponse response)
    {
        if (response != null && !string.IsNullOrEmpty(response.UserLeague))
        {
            League = MainController.Instance.CMSData.LeaguesData[response.UserLeague];
            Rank = response.UserRank;
        }
    }

    /// <summary>
    /// The league's name and the rank in it, for example "Gold #12"; needs a league.
    /// </summary>
    public string GetRankLabel()
    {
        return LocalisedStrings.FindStringForKey("leaderboards_rank_label")
            .Replace("[league]", League.Name)
            .Replace("[rank]", Rank.ToString());
    }
}
