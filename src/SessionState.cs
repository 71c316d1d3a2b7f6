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
    /// The system picked for the metagame event, with the rank it is played at.
    /// </summary>
    public BountyRank SelectedSystem;
}
