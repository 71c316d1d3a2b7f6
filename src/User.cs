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
    }

    public Ship GetMothership()
    {
        return _mothership;
    }

    #region Quests, stamp books and starter packs

    private List<UserQuest> _quests = new List<UserQuest>();

    /// <summary>
    /// The user's stamp books by book id.
    /// </summary>
    public Dictionary<string, UserStampBook> StampBooks { get; private set; }

    public StarterPacksData StarterPacks { get; private set; }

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

    #endregion
}
