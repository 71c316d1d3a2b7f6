/*
 * String keys for tutorial steps, kept as constants so each is spelled once; every value is
 * lower-case with underscores. Several names differ from their values, e.g. StarMap is
 * "star_map_start", Gacha is "free_gacha" and SecondBountyComplete is "second_bounty", so compare
 * against values, not names.
 */
using System;
using UnityEngine;

public static class TutorialIds
{
    /// <summary>
    /// Only some keys, such as this one and Register, carry the tutorial_ prefix, so it does not
    /// mark every key here.
    /// </summary>
    public const String TutorialBounty = "tutorial_bounty";
    public const String CrewBattle = "tutorial_crew_battle";
    public const String BountyBattle = "tutorial_bounty_battle";
    public const String StarMap = "star_map_start";
    public const String IntelGained = "star_map_intel_gained";
    public const String Cargo = "cargo_tutorial";
    public const String Register = "tutorial_register";
    public const String ShipBattle = "tutorial_ship_battle";
    public const String SkillRoll = "skill_roll";
    public const String Gacha = "free_gacha";
    public const String ShipPurchase = "ship_shopping";
    public const String CampaignStart = "campaign_start";
    public const String LootAwarded = "loot_awarded";
    public const String CampaignComplete = "campaign_complete";
    public const String NewSystemReached = "new_system_reached";
    public const String NewSystemUnlocked = "new_system_unlocked";
    public const String OutOfActionCrew = "out_of_action_crew"; 
    public const String OutOfActionShip = "out_of_action_ship"; 
    public const String CrewQuarters = "crew_quarters";
    public const String SecondBountyInit = "second_bounty_init"; 
    public const String SecondBountyStarMap = "second_bounty_starmap_cluenode"; 
    public const String SecondBountyIntelGained = "second_bounty_starmap_intel"; 
    public const String SecondBountyComplete = "second_bounty";
    public const String OutOfJumps = "out_of_jumps";
    public const String TutorialDisable = "tutorial_disable";
}
