using System.Collections.Generic;
using BountyStars.Api.State.Crew.Responses;
using CMS;
using UnityEngine;

/// <summary>
/// One of the user's crew: a crew member definition at a level, with the abilities the server
/// gave it. Stats grow from the definition's base by its rarity's multipliers and per-level
/// increases.
/// </summary>
public class CrewMember
{
    public string Id;
    public string ContentId;
    public int Level;
    public float Health;
    public CrewMemberDefinition CMSDef;
    public List<CrewBattleAbility> CrewBattleAbilities;
    /// <summary>
    /// The ability this crew member gives the ship it flies; null when it gives none.
    /// </summary>
    public ShipAbility ShipAbility;
    /// <summary>
    /// Skill values keyed by skill id (skill01 ... skill04).
    /// </summary>
    public Dictionary<string, int> Skills;

    public CrewMember(CrewResponse data)
    {
        CMSData cmsData = MainController.Instance.CMSData;
        Id = data.InstanceId;
        ContentId = data.ContentId;
        Level = data.Level;
        Xp = data.Xp;
        XpToNextLevel = data.XpToNextLevel;
        CMSDef = cmsData.CrewMemberDefinitionData[ContentId];

        CrewBattleAbilities = new List<CrewBattleAbility>();
        foreach (CrewAbilityResponse ability in data.Abilities)
        {
            if (ability.Type == CrewAbilityType.Ship)
            {
                ShipAbility = cmsData.ShipAbilitiesData[ability.Ability];
            }
            else
            {
                CrewBattleAbilities.Add(cmsData.CrewBattleAbilitiesData[ability.Ability]);
            }
        }

        Skills = new Dictionary<string, int>();
        foreach (CrewSkillDefinition skill in CMSDef.Skills)
        {
            Skills[skill.Skill.Id] = Mathf.RoundToInt(skill.Value * CMSDef.Rarity.GetValueForCrewSkill(skill.Skill));
        }

        Health = MaxHealth;
    }

    public CrewClass Class
    {
        get { return CMSDef.Class; }
    }

    /// <summary>
    /// Level 1 has the base scaled by the rarity; each level above adds the rarity's increase.
    /// For example, base 100, multiplier 1.5 and an increase of 10 give 170 at level 3.
    /// </summary>
    public float MaxHealth
    {
        get { return CMSDef.Health * CMSDef.Rarity.CrewHealthMultiplier + (Level - 1) * CMSDef.Rarity.CrewHealthIncreasePerLevel; }
    }

    public float Attack
    {
        get { return CMSDef.Attack * CMSDef.Rarity.CrewAttackMultiplier + (Level - 1) * CMSDef.Rarity.CrewAttackIncreasePerLevel; }
    }

    public int Xp;

    /// <summary>
    /// The experience the current level needs in all (Xp counts toward it), as the server gives it.
    /// </summary>
    public int XpToNextLevel;

    /// <summary>
    /// A crew member of the given content at a level, as the server would send one with no
    /// abilities, for simulated battles.
    /// </summary>
    public static CrewMember GenerateDummyCrewMember(string id, string contentId, int level, int xp)
    {
        return new CrewMember(new CrewResponse
        {
            InstanceId = id,
            ContentId = contentId,
            Level = level,
            Xp = xp,
            Abilities = new List<CrewAbilityResponse>()
        });
    }
}
