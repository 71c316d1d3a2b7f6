using System;
using System.Collections.Generic;
using BountyStars.Api.State.Crew.Responses;
using BountyStars.Api.State.Ships.Responses;
using BountyStars.Api.State.Users.Responses;
using BountyStars.UserModel;

/// <summary>
/// The signed-in user: profile, ships, crew, campaign and the bounty being hunted. The one
/// instance is made on first use and stays empty (no profile) until Init has run.
/// </summary>
public class User
{
    private static User _instance;

    public static User Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new User();
            }
            return _instance;
        }
    }

    private Ship _mothership;
    private Dictionary<string, Ship> _ships = new Dictionary<string, Ship>();
    private Dictionary<string, CrewMember> _crew = new Dictionary<string, CrewMember>();

    public UserProfile Profile { get; private set; }

    /// <summary>
    /// Null while the user has no campaign.
    /// </summary>
    public CampaignData CampaignData { get; private set; }

    public MissionData MissionData { get; private set; }

    /// <summary>
    /// Builds the whole model from the server's user, then calls onComplete.
    /// </summary>
    public void Init(UserResponse data, Action onComplete)
    {
        Profile = new UserProfile(data.Profile);

        _ships = new Dictionary<string, Ship>();
        foreach (ShipResponse ship in data.Ships)
        {
            _ships[ship.InstanceId] = new Ship(ship);
        }
        _mothership = new Ship(data.Mothership, true);
        _ships[_mothership.Id] = _mothership;

        _crew = new Dictionary<string, CrewMember>();
        foreach (CrewResponse crewMember in data.Crew)
        {
            _crew[crewMember.InstanceId] = new CrewMember(crewMember);
        }
        Inventory.ParseResponse(data.Inventory);

        CampaignData = data.Campaign != null ? new CampaignData(data.Campaign) : null;
        MissionData = new MissionData(data.Campaign != null ? data.Campaign.Bounty : null, _ships, _crew);

        onComplete();
    }

    /// <summary>
    /// Forgets the user, as before Init; the campaign's listeners are dropped with it.
    /// </summary>
    public void ClearData()
    {
        if (CampaignData != null)
        {
            CampaignData.ClearAllCallbacks();
        }
        Profile = null;
        CampaignData = null;
        MissionData = null;
        _mothership = null;
        _ships = new Dictionary<string, Ship>();
        _crew = new Dictionary<string, CrewMember>();
        Inventory = new UserInventory();
    }

    public Ship GetMothership()
    {
        return _mothership;
    }

    public UserInventory Inventory { get; private set; } = new UserInventory();

    /// <summary>
    /// The crew in the order the server listed them.
    /// </summary>
    public List<CrewMember> GetAllCrew()
    {
        return new List<CrewMember>(_crew.Values);
    }

    /// <summary>
    /// The ships in the order the server listed them, the mothership last.
    /// </summary>
    public List<Ship> GetAllShips()
    {
        return new List<Ship>(_ships.Values);
    }
}
