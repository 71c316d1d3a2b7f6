/*
 * Builds analytics events as string-keyed dictionaries and sends them through one ObsatiaAnalytics
 * client that Init creates. Each static helper assembles its own properties and hands them to
 * Track or Store. Those two find the live instance through MainController and call SendAnalytic,
 * which adds the server and LCD user ids when known and picks the Store or Track route.
 * GetTeamData turns the mission's ships and crew into nested per-ship records, which the bounty
 * and node events reuse. NodeStart caches the node id, type, scenario and start time in static
 * fields so that a later NodeEnd can report them and the time elapsed.
 */
using BountyStars.UserModel;
using Rennelor;
using Rennelor.Tools.Obsatia;
using Rennelor.Tools.Net;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Sends game analytics through ObsatiaAnalytics. Init must run before any send, or the static
/// helpers only log a warning and drop the event. The static helpers reach this instance through
/// MainController.Instance.AnalyticsController.
/// </summary>
public class AnalyticsController : MonoBehaviour
{
    // NODE
    private static int _cachedNodeStartTime;
    /// <summary>
    /// NodeStart writes these and NodeEnd reads them. Until the first NodeStart the strings stay
    /// empty and the start time is 0, so an early NodeEnd reports a node id of "" or "tutorial_"
    /// and a duration equal to the whole seconds since startup.
    /// </summary>
    private static string _cachedNodeId = string.Empty;
    private static string _cachedNodeType = string.Empty;
    private static string _cachedScenarioId = string.Empty;

    /// <summary>
    /// Stays null until Init runs; SendAnalytic checks it to decide whether to drop an event.
    /// </summary>
    private ObsatiaAnalytics _obsatiaAnalytics;
    /// <summary>
    /// Set by the first Init, so later calls reuse the same client and connector instead of
    /// building new ones.
    /// </summary>
    private bool _init;
    public Connector _analyticsConnector;

    public ObsatiaAnalytics ObsatiaAnalytics
    {
        get { return _obsatiaAnalytics; }
    }

    /// <summary>
    /// Can be called more than once: the client is built only the first time, but the init and
    /// system events are sent on every call.
    /// </summary>
    public void Init()
    {
        if (_init == false)
        {
            _analyticsConnector = new Connector(this);
            _obsatiaAnalytics = new ObsatiaAnalytics(Config.AnalyticsURL, Config.AnalyticsId, ConfigUtils.GameVersion, false);
            _init = true;
        }

        // The client exists by this point, so this event and the system event below are sent. They
        // carry user ids only if the profile or LCD id is already available.
        SendAnalytic("init");

        // Hardware and OS snapshot from Unity's SystemInfo, sent as the system event once per Init
        // call.
        var trackingProperties = new Dictionary<string, object>()
        {
            { "device_model", SystemInfo.deviceModel },
            { "device_name", SystemInfo.deviceName },
            { "device_type", SystemInfo.deviceType },
            { "graphics_device_id", SystemInfo.graphicsDeviceID },
            { "graphics_device_name", SystemInfo.graphicsDeviceName },
            { "graphics_device_type", SystemInfo.graphicsDeviceType },
            { "graphics_device_vendor", SystemInfo.graphicsDeviceVendor },
            { "graphics_device_vendor_id", SystemInfo.graphicsDeviceVendorID },
            { "graphics_device_version", SystemInfo.graphicsDeviceVersion },
            { "graphics_memory_size", SystemInfo.graphicsMemorySize },
            { "graphics_multi_threaded", SystemInfo.graphicsMultiThreaded },
            { "max_texture_size", SystemInfo.maxTextureSize },
            { "operating_system", SystemInfo.operatingSystem },
            { "processor_count", SystemInfo.processorCount },
            { "processor_type", SystemInfo.processorType },
            { "system_memory_size", SystemInfo.systemMemorySize }
        };

        SendAnalytic("system", trackingProperties);
    }

    /// <summary>
    /// When trackingProps is passed in, the caller's dictionary is changed in place by the id keys
    /// added below. Store events go through ObsatiaAnalytics.Store, all others through Track.
    /// </summary>
    public void SendAnalytic(string type, Dictionary<string, object> trackingProps = null, bool isStoreEvent = false)
    {
        // Without a client the event is logged as a warning and lost; nothing is queued for later.
        if (_obsatiaAnalytics == null)
        {
            Debug.LogWarning("Trying to send analytic before analytics controller has been init!");
            return;
        }

        // Both User.Instance and its Profile must exist before the server id is looked up. If
        // either is missing, or the id is null, no server_user_id key is added.
        if (User.Instance != null && User.Instance.Profile != null)
        {
            var serverId = User.Instance.Profile.GetUserID();
            if (serverId != null)
            {
                if (trackingProps != null)
                {
                    // Dictionary.Add throws when the key is already present. A caller dictionary
                    // that already holds server_user_id fails here, and so does one passed to a
                    // second send, because the first send already added the key.
                    trackingProps.Add("server_user_id", serverId);
                }
                else
                {
                    // With no caller dictionary a new one is created, so the event still carries
                    // the id.
                    trackingProps = new Dictionary<string, object>() { 
                        { "server_user_id", serverId }, 
                    };
                }
            }
        }

        // A null or empty LCD id adds nothing. When both ids exist, the event carries both keys in
        // the same dictionary.
        if (string.IsNullOrEmpty(MainController.Instance.GetLCDUserId()) == false)
        {
            var lcdId = MainController.Instance.GetLCDUserId();
            if (trackingProps != null)
            {
                // The same duplicate-key rule as server_user_id applies to lcd_user_id.
                trackingProps.Add("lcd_user_id", lcdId);
            }
            else
            {
                trackingProps = new Dictionary<string, object>()
                {
                    { "lcd_user_id", lcdId}
                };
            }

        }

        // Only the static Store helper passes true; every other path, including Init, goes through
        // Track.
        if (isStoreEvent)
        {
            ObsatiaAnalytics.Store(type, trackingProps);
        }
        else
        {
            ObsatiaAnalytics.Track(type, trackingProps);
        }
    }

    /// <summary>
    /// Both static entry points need MainController.Instance and its AnalyticsController to be set.
    /// They add no properties of their own; they only choose the route.
    /// </summary>
    public static void Store(string type, Dictionary<string, object> trackingProps = null)
    {
        MainController.Instance.AnalyticsController.SendAnalytic(type, trackingProps, true);
    }

    public static void Track(string type, Dictionary<string, object> trackingProps = null)
    {
        MainController.Instance.AnalyticsController.SendAnalytic(type, trackingProps);
    }

    public static void Boot(string id)
    {
        var trackingProps = new Dictionary<string, object>()
        {
            { "id", id }
        };
        Track("boot", trackingProps);
    }

    /// <summary>
    /// Sent through Store rather than Track. It reads User.Instance.Profile directly for the
    /// bucket, so the profile must be loaded before this runs.
    /// </summary>
    public static void Set()
    {
        var trackingProps = new Dictionary<string, object>()
         {
             { "locale", DeviceUtils.GetLocale() },
             { "language", DeviceUtils.GetLanguage() },
             { "app_version", ConfigUtils.GameVersion },
         };

        var platform = string.Empty;
        // Only iOS and Android get their own names; every other runtime platform, standalone
        // builds included, is reported as editor.
        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer: platform = "ios"; break;
            case RuntimePlatform.Android: platform = "android"; break;
            default: platform = "editor"; break;
        }

        trackingProps.Add("bucket", User.Instance.Profile.GetBucket());
        trackingProps.Add("platform", platform);
        trackingProps.Add("device", SystemInfo.deviceModel);
        trackingProps.Add("cms_version", ObsatiaCMS.ContentVersion);
        trackingProps.Add("obsatia_tag", ObsatiaCMS.ETag);

        Store("set", trackingProps);
    }

    public static void Navigation(string id, string source)
    {
        var trackingProps = new Dictionary<string, object>()
        {
            { "id", id },
            { "source", source }
        };
        Track("view", trackingProps);
    }

    public static void Action(string id)
    {
        var trackingProps = new Dictionary<string, object>()
        {
            { "id", id }
        };

        Track("action", trackingProps);
    }

    /// <summary>
    /// rewards is added only when it is non-null; an empty array is still added.
    /// </summary>
    public static void SoftPurchase(int balance, string currency, string id, int price, string type, string[] rewards = null)
    {
        var trackingProps = new Dictionary<string, object>()
        {
            { "balance", balance },
            { "currency", currency },
            { "id", id },
            { "price", price },
            { "type", type }
        };

        if (rewards != null)
        {
            trackingProps.Add("rewards", rewards);
        }

        Track("softPurchase", trackingProps);
    }

    /// <summary>
    /// Real-money purchases use the monetise event type and a double price, unlike the int price of
    /// SoftPurchase.
    /// </summary>
    public static void HardPurchase(string currency, string id, double price)
    {
        var trackingProps = new Dictionary<string, object>()
        {
            { "currency", currency },
            { "id", id },
            { "price", price }
        };

        Track("monetise", trackingProps);
    }

    /// <summary>
    /// Shares the token_management event type with TrainToken but sends no type key, only the token
    /// id.
    /// </summary>
    public static void PromoteToken(string tokenId)
    {
        var trackingProps = new Dictionary<string, object>()
        {
            { "token_id", tokenId }
        };
        Track("token_management", trackingProps);
    }

    /// <summary>
    /// Sends before-and-after values of a token's level, xp and xp still needed, tagged with type
    /// training; materials is passed on as given, even when it is null.
    /// </summary>
    public static void TrainToken(int currentLevel, int currentXp, int currentLevelXpDeficit, string[] materials, int newLevel, int newXp, int newLevelXpDeficit, string tokenId)
    {
        var trackingProps = new Dictionary<string, object>()
        {
            { "current_level", currentLevel },
            { "current_xp", currentXp },
            { "current_level_xp_deficit", currentLevelXpDeficit },
            { "materials", materials },
            { "new_level", newLevel },
            { "new_xp", newXp },
            { "new_level_xp_deficit", newLevelXpDeficit },
            { "type", "training"},
            { "token_id", tokenId}
        };
        Track("token_management", trackingProps);
    }

    /// <summary>
    /// The level number goes in the id key; the onboarding components reuse the progress event with
    /// type onboarding instead of level.
    /// </summary>
    public static void Progress(int level)
    {
        var trackingProps = new Dictionary<string, object>()
        {
            { "type", "level" },
            { "id", level },
            { "action", "complete" }
        };
        Track("progress", trackingProps);
    }

    /// <summary>
    /// The bounty rank is looked up from the campaign's rank level before the metagame check below,
    /// so the lookup runs even when its result is not used.
    /// </summary>
    public static void BountyStart()
    {
        var bountyRankData = MainController.Instance.CMSData.BountyRanksData;
        var bountyRank = CMS.BountyRankUtils.FindBountyRankForBountyRankLevel(bountyRankData, User.Instance.CampaignData.GetCampaignBountyRankLevel());

        // During a metagame event the system comes from the session's selected bounty rank instead
        // of the campaign rank.
        string systemId = SessionState.Instance.IsMetagameEvent ? SessionState.Instance.SelectedBountyRank.System.Id : bountyRank.System.Id;

        // supplies nests the campaign's jumps and credits as a sub-dictionary; team is the
        // per-ship array from GetTeamData.
        var trackingProps = new Dictionary<string, object>
        {
            {"action", "start" },
            {"bounty_id", User.Instance.MissionData.BountyData.GetUniqueId()},
            {"supplies", new Dictionary<string, object>{
                {"jumps", User.Instance.CampaignData.GetJumps() },
                {"credits", User.Instance.CampaignData.GetCredits() }
            } },
            {"system",  systemId},
            {"team", GetTeamData() }
        };

        Track("bounty", trackingProps);
    }

    /// <summary>
    /// Uses endType as the action value and, unlike BountyStart, sends no supplies block.
    /// </summary>
    public static void BountyEnd(string endType, string loseReason = "")
    {
        var bountyRankData = MainController.Instance.CMSData.BountyRanksData;
        var bountyRank = CMS.BountyRankUtils.FindBountyRankForBountyRankLevel(bountyRankData, User.Instance.CampaignData.GetCampaignBountyRankLevel());

        string systemId = SessionState.Instance.IsMetagameEvent ? SessionState.Instance.SelectedBountyRank.System.Id : bountyRank.System.Id;

        var trackingProps = new Dictionary<string, object>
        {
            {"action", endType},
            {"bounty_id", User.Instance.MissionData.BountyData.GetUniqueId()},
            {"system",  systemId},
            {"team", GetTeamData() }
        };

        // The default empty loseReason leaves the key out. A null loseReason is not equal to
        // string.Empty, so it is added with a null value.
        if (loseReason != string.Empty)
        {
            trackingProps.Add("lose_reason", loseReason);
        }

        Track("bounty", trackingProps);
    }

    public static void CaptainsLog(string questId, string action)
    {
        var trackingProps = new Dictionary<string, object>()
        {
            {"action", action },
            {"id", questId }
        };

        Track("captains_log", trackingProps);
    }

    /// <summary>
    /// Builds one record per ship and pairs ships with crew by array index, so both collections
    /// must list them in the same order.
    /// </summary>
    static private object[] GetTeamData()
    {
        var allShips = User.Instance.MissionData.Ships.GetAllShips();
        var allCrew = User.Instance.MissionData.Ships.GetAllCrew().ToArray();
        // The array is sized to the ship count before the check, so on a mismatch the caller still
        // gets an array of that length with every entry null.
        object[] team = new object[allShips.Length];

        if (allShips.Length != allCrew.Length) //sanity check
        {
            Debug.LogWarning("Crew length does not match ship length! Returning empty team data for analytics!");
            return team;
        }

        for (int i = 0; i < allShips.Length; i++)
        {
            var ship = allShips[i];
            var crew = allCrew[i];

            var shipUpgrades = new Dictionary<string, object>
            {
                {"weapons", ship.GetUpgradeLevelForType(Ship.StatTypes.Weapons) },
                {"thrusters", ship.GetUpgradeLevelForType(Ship.StatTypes.Thrusters) },
                {"engine", ship.GetUpgradeLevelForType(Ship.StatTypes.Engine) },
                {"armour", ship.GetUpgradeLevelForType(Ship.StatTypes.Armour) },
                {"ability", ship.RarityUpgradeLevel }
            };

            // The four base multipliers are looked up again for every ship, though their values do
            // not depend on the ship.
            var shipBaseStatsData = MainController.Instance.CMSData.ShipBaseStatsData;

            var baseHealth = CMS.ShipBattleShipBaseStatsUtils.GetBaseStatsForID(shipBaseStatsData, "base_health");
            var baseMaxSpeed = CMS.ShipBattleShipBaseStatsUtils.GetBaseStatsForID(shipBaseStatsData, "base_max_speed");
            var baseTurningSpeed = CMS.ShipBattleShipBaseStatsUtils.GetBaseStatsForID(shipBaseStatsData, "base_turning_speed");
            var baseProjectileDamage = CMS.ShipBattleShipBaseStatsUtils.GetBaseStatsForID(shipBaseStatsData, "base_projectile_damage");

            var cmsShip = ship.CmsDef;
            // Each stat is the ship's CMS value times the matching base multiplier, except
            // rate_of_fire, which is the gun's shooting cooldown unchanged. For example, a CMS
            // health of 2 with a base_health of 50 is reported as 100.
            var shipStats = new Dictionary<string, object>
            {
                {"health", cmsShip.Health * baseHealth },
                {"turning_speed", cmsShip.TurningSpeed * baseTurningSpeed },
                {"speed", cmsShip.MaxSpeed * baseMaxSpeed },
                {"rate_of_fire", cmsShip.Gun.ShootingCooldown },
                {"damage", cmsShip.Gun.ProjectileDamage * baseProjectileDamage }
            };

            var crewAbilities = crew.CrewBattleAbilities.ToArray();
            var crewShipAbility = crew.ShipAbility;

            // Has one more slot than the crew has battle abilities. Battle abilities fill indexes
            // 0 to n-1 and the ship ability takes the last slot, so 2 battle abilities give 3
            // entries with the ship ability at index 2.
            var pilotAbilities = new object[crewAbilities.Length + 1];
            for (int k = 0; k < crewAbilities.Length; k++)
            {
                var ability = crewAbilities[k];
                pilotAbilities[k] = new Dictionary<string, object>()
                        {
                            { "id", ability.Id }
                        };
            }
            var shipAbility = new Dictionary<string, object>();
            if (crewShipAbility != null)
            {
                shipAbility["id"] = crewShipAbility.Id;
            }
            else
            {
                // A crew member with no ship ability still fills the last slot, with the id NA.
                shipAbility["id"] = "NA";
            }
            pilotAbilities[crewAbilities.Length] = shipAbility;

            var pilotSkills = new Dictionary<string, object>
            {
                {"atk", crew.Attack },
                {"hp", crew.MaxHealth}
            };

            // Skill keys map to analytics names as skill01 to guts, skill02 to smarts, skill03 to
            // flair and skill04 to cool; a missing skill is reported as 0.
            if (crew.Skills.ContainsKey("skill02"))
            {
                pilotSkills["smarts"] = crew.Skills["skill02"];
            }
            else
            {
                pilotSkills["smarts"] = 0;
            }

            if (crew.Skills.ContainsKey("skill03"))
            {
                pilotSkills["flair"] = crew.Skills["skill03"];
            }
            else
            {
                pilotSkills["flair"] = 0;
            }

            if (crew.Skills.ContainsKey("skill01"))
            {
                pilotSkills["guts"] = crew.Skills["skill01"];
            }
            else
            {
                pilotSkills["guts"] = 0;
            }

            if (crew.Skills.ContainsKey("skill04"))
            {
                pilotSkills["cool"] = crew.Skills["skill04"];
            }
            else
            {
                pilotSkills["cool"] = 0;
            }

            var trackingProps = new Dictionary<string, object>
            {
                { "ship_id", ship.CmsId },
                { "ship_upgrades", shipUpgrades },
                { "ship_stats", shipStats},
                { "pilot_id", crew.ContentId },
                { "pilot_level", crew.Level },
                { "pilot_class", crew.Class.Id },
                { "pilot_abilities", pilotAbilities},
                { "pilot_skills", pilotSkills }
            };

            team[i] = trackingProps;
        }

        return team;
    }

    /// <summary>
    /// Caches the node details for NodeEnd before sending. A later NodeStart overwrites them, so
    /// NodeEnd always reports the most recent node.
    /// </summary>
    public static void NodeStart(int nodeId, string nodeType, string scenarioId)
    {
        _cachedNodeId = nodeId.ToString();
        _cachedNodeType = nodeType;
        _cachedScenarioId = scenarioId;
        // Truncated to whole seconds, and NodeEnd truncates the same way, so a start at 12.7s and
        // an end at 45.2s give a duration of 45 - 12 = 33.
        _cachedNodeStartTime = (int)Time.realtimeSinceStartup;

        // Until the tutorial_bounty tutorial is completed, node ids get a tutorial_ prefix, so
        // node 7 is sent as tutorial_7, and as 7 afterwards. NodeEnd and NodeRevisit apply the
        // same rule.
        var trackingProps = new Dictionary<string, object>()
        {
            { "action", "start"},
            { "node_id", (TutorialController.IsTutorialCompleted("tutorial_bounty") ? string.Empty + nodeId : "tutorial_" + nodeId)},
            { "node_type", nodeType},
            { "scenario_id", scenarioId},
            { "bounty_id", User.Instance.MissionData.BountyData.GetUniqueId()},
            { "team", GetTeamData() }
        };

        Track("node", trackingProps);
    }

    /// <summary>
    /// A turns value of -1 leaves out num_turns. With the defaults of zero intel, credits and jumps
    /// and null itemIds, the reward block is left out too.
    /// </summary>
    public static void NodeEnd(string endType, int turns = -1, int intel = 0, int credits = 0, int jumps = 0, string[] itemIds = null)
    {
        // The node id, type and scenario come from the last NodeStart, not from arguments. The
        // tutorial prefix is decided here, at end time, so completing tutorial_bounty between
        // start and end changes the reported id.
        var trackingProps = new Dictionary<string, object>()
        {
            { "node_id", (TutorialController.IsTutorialCompleted("tutorial_bounty") ? string.Empty + _cachedNodeId : "tutorial_" + _cachedNodeId)},
            { "node_type", _cachedNodeType},
            { "scenario_id", _cachedScenarioId},
            { "bounty_id", User.Instance.MissionData.BountyData.GetUniqueId()},
            { "duration", (int)Time.realtimeSinceStartup - _cachedNodeStartTime}
        };

        if (turns != -1)
        {
            trackingProps.Add("num_turns", turns);
        }

        trackingProps.Add("outcome", endType);
        trackingProps.Add("team", GetTeamData());

        var rewardProps = new Dictionary<string, object>();
        // Only positive amounts count toward attaching the reward. Zero or negative values are
        // still written into it when items cause it to be attached.
        var rewardExists = intel > 0 || credits > 0 || jumps > 0;
        // Intel is divided by 100 as a float, so 250 is reported as 2.5.
        rewardProps.Add("intel", intel / 100f);
        rewardProps.Add("campaign_currency", credits);
        rewardProps.Add("extra_jumps", jumps);
        // The reward block is attached when intel, credits, jumps or items are rewarded.
        if (itemIds != null && itemIds.Length > 0)
        {
            rewardProps.Add("items", itemIds);
            rewardExists = true;
        }

        if (rewardExists)
        {
            trackingProps.Add("reward", rewardProps);
        }

        Track("node", trackingProps);
    }

    /// <summary>
    /// Revisit events carry only the action, node id and bounty id: no type, scenario, duration or
    /// team.
    /// </summary>
    public static void NodeRevisit(int nodeId)
    {
        var trackingProps = new Dictionary<string, object>()
        {
            {"action", "revisit"},
            {"node_id", (TutorialController.IsTutorialCompleted("tutorial_bounty") ? string.Empty + nodeId : "tutorial_" + nodeId)},
            {"bounty_id", User.Instance.MissionData.BountyData.GetUniqueId()}
        };

        Track("node", trackingProps);
    }

    /// <summary>
    /// Errors share the action event type with Action and differ only by the status_code and
    /// error_code keys.
    /// </summary>
    public static void Error(string id, string statusCode, string errorCode)
    {
        var trackingProps = new Dictionary<string, object>()
        {
            { "id", id },
            { "status_code", statusCode },
            { "error_code", errorCode}
        };

        Track("action", trackingProps);
    }
}
