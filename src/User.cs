using System;
using System.Collections.Generic;
using BountyStars.Api.State.Crew.Responses;
using BountyStars.Api.State.Quests.Responses;
using BountyStars.Api.State.StampBooks.Responses;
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

        CampaignData = data.Campaign != null ? new CampaignData(data.Campaign) : null;
        MissionData = new MissionData(data.Campaign != null ? data.Campaign.Bounty : null, _ships, _crew);
        InitProgress(data);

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
        _quests = new List<UserQuest>();
        StampBooks = null;
        StarterPacks = null;
        Messages = null;
        Inventory = null;
        LeaderboardsData = null;
        _campaignActive = false;
    }

    public Ship GetMothership()
    {
        return _mothership;
    }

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

    #region Quests, stamp books, starter packs, messages, items and standing

    private List<UserQuest> _quests = new List<UserQuest>();

    /// <summary>
    /// The user's stamp books by book id.
    /// </summary>
    public Dictionary<string, UserStampBook> StampBooks { get; private set; }

    public StarterPacksData StarterPacks { get; private set; }

    /// <summary>
    /// The messages waiting for the user, oldest first.
    /// </summary>
    public List<Message> Messages { get; private set; }

    public UserInventory Inventory { get; private set; }

    public LeaderboardsData LeaderboardsData { get; private set; }

    private bool _campaignActive;

    private void InitProgress(UserResponse data)
    {
        _quests = new List<UserQuest>();
        foreach (QuestResponse quest in data.Quests)
        {
            _quests.Add(new UserQuest(quest));
        }

        StampBooks = new Dictionary<string, UserStampBook>();
        foreach (StampBookResponse stampBook in data.StampBooks)
        {
            StampBooks[stampBook.StampBookId] = new UserStampBook(stampBook);
        }

        StarterPacks = new StarterPacksData();
        StarterPacks.ParseResponse(data.StarterPacks);

        Messages = data.Messages.ConvertAll(message => new Message(message));
        Inventory = new UserInventory();
        Inventory.ParseResponse(data.Inventory);
        LeaderboardsData = new LeaderboardsData(data.Leaderboard);
        _campaignActive = data.Campaign != null && data.Campaign.Active;
    }

    /// <summary>
    /// The quest the player is on: the first of the user's quests that is neither locked nor
    /// collected. When every known quest is collected, the next quest in content (the one whose
    /// required quest is collected, or that requires none) starts fresh from content. Null when
    /// content has no quest left.
    /// </summary>
    public UserQuest GetCurrentQuest()
    {
        UserQuest current = _quests.Find(quest => quest.ProgressState == UserQuest.State.Incomplete || quest.ProgressState == UserQuest.State.Complete);
        if (current != null)
        {
            return current;
        }

        foreach (CMS.Quest quest in MainController.Instance.CMSData.QuestData.Values)
        {
            bool known = _quests.Exists(q => q.CmsId == quest.Id);
            bool unlocked = string.IsNullOrEmpty(quest.RequiredQuestId) || _quests.Exists(q => q.CmsId == quest.RequiredQuestId && q.IsCollected());
            if (!known && unlocked)
            {
                current = new UserQuest(quest);
                _quests.Add(current);
                return current;
            }
        }
        return null;
    }

    /// <summary>
    /// Quests the server moved on replace the user's copies; quests new to the user are added.
    /// </summary>
    public void ParseQuestsUpdateResponse(QuestsUpdateResponse questsUpdate)
    {
        foreach (QuestResponse response in questsUpdate.Quests)
        {
            UserQuest quest = _quests.Find(q => q.CmsId == response.ContentId);
            if (quest != null)
            {
                quest.Update(response);
            }
            else
            {
                _quests.Add(new UserQuest(response));
            }
        }
    }

    public void RemoveMessage(Message message)
    {
        Messages.Remove(message);
    }

    /// <summary>
    /// The campaign under way, to continue; null when the user has none or it is not active.
    /// </summary>
    public CampaignData GetCampaignData()
    {
        return _campaignActive ? CampaignData : null;
    }

    /// <summary>
    /// True when a schematic the user holds fits an empty channel of one of the user's ships at
    /// the ship's next rarity on its pathway: golden schematics fit the mothership, the others
    /// the other ships.
    /// </summary>
    public bool AreShipUpgradesAvailable()
    {
        foreach (Ship ship in _ships.Values)
        {
            int rarityLevel = ship.RarityUpgradeLevel + 1;
            if (!Array.Exists(ship.CmsDef.RarityUpgradePathway, pathway => pathway.UpgradeEntry.RarityLevel == rarityLevel))
            {
                continue;
            }

            ShipUpgrade upgrade;
            ship.Upgrades.TryGetValue(rarityLevel, out upgrade);
            foreach (CMS.ShipSchematic schematic in Inventory.ShipSchematics)
            {
                if (schematic.IsGolden == ship.IsMothership && schematic.Rarity.NumberOfStars == rarityLevel && string.IsNullOrEmpty(GetInstalled(upgrade, schematic.Type)))
                {
                    return true;
                }
            }
        }
        return false;
    }

    private static string GetInstalled(ShipUpgrade upgrade, CMS.SchematicType channel)
    {
        if (upgrade == null)
        {
            return null;
        }

        switch (channel)
        {
            case CMS.SchematicType.Armour:
                return upgrade.Armour;
            case CMS.SchematicType.Engine:
                return upgrade.Engine;
            case CMS.SchematicType.Thrusters:
                return upgrade.Thrusters;
            default:
                return upgrade.Weapons;
        }
    }

    #endregion

    #region Ship upgrades

    /// <summary>
    /// The profile as the server sent it back after a change (a purchase).
    /// </summary>
    public void ParseUserProfileResponse(UserProfileResponse response)
    {
        Profile = new UserProfile(response);
    }

    /// <summary>
    /// Updates the user's ship (the same object, so screens holding it see the change) from the
    /// server's answer; it keeps its current health.
    /// </summary>
    public void ParseShip(ShipResponse response, bool isMothership = false)
    {
        _ships[response.InstanceId].Update(response, isMothership);
    }

    #endregion
}
