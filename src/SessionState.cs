using BountyStars.Api.State.Events.Responses;
using CMS;

/// <summary>
/// What the player chose in this run of the game; nothing here is saved.
/// </summary>
public class SessionState
{
    private static SessionState _instance;

    public static SessionState Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new SessionState();
            }
            return _instance;
        }
    }

    /// <summary>
    /// True while the player is in a metagame event rather than the campaign.
    /// </summary>
    public bool IsMetagameEvent;

    /// <summary>
    /// The bounty rank picked for the metagame event; its System is the system played.
    /// </summary>
    public BountyRank SelectedBountyRank;

    /// <summary>
    /// The hub opens the news feed by itself at most once per run.
    /// </summary>
    public bool HasNewsFeedBeenShown;

    /// <summary>
    /// The metagame event the player chose in the hub.
    /// </summary>
    public UserEventResponse MetagameEventResponse;
}
