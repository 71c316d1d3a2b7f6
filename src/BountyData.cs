using BountyStars.Api.State.Bounties.Responses;

/// <summary>
/// Where the bounty hunt stands: which bounty, the node the player is on, the last step taken and
/// the dice rolls used so far.
/// </summary>
public class BountyData
{
    private string _uniqueId;
    private bool _active;
    private int _currentNodeId;
    private int _latestBountyStep;
    private int _rollCount;

    public BountyData(BountyResponse response)
    {
        ParseResponse(response);
    }

    public void ParseResponse(BountyResponse response)
    {
        _uniqueId = response.UniqueId;
        _active = response.Active;
        _currentNodeId = response.CurrentNodeId;
        _latestBountyStep = response.LatestBountyStep;
        _rollCount = response.RollCount;
    }

    public string GetUniqueId()
    {
        return _uniqueId;
    }

    public bool IsActive()
    {
        return _active;
    }

    public int GetCurrentNodeId()
    {
        return _currentNodeId;
    }

    public int GetRollCount()
    {
        return _rollCount;
    }

    /// <summary>
    /// The id for the next step; each call takes the next one, so steps sent before the server
    /// answers do not share an id.
    /// </summary>
    public int TakeNextStepId()
    {
        _latestBountyStep++;
        return _latestBountyStep;
    }

    public void SetCurrentNodeId(int nodeId)
    {
        _currentNodeId = nodeId;
    }

    public void SetBountyId(int bountyId)
    {
        _uniqueId = bountyId.ToString();
    }

    public void SetActive(bool active)
    {
        _active = active;
    }
}
