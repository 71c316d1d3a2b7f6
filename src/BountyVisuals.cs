using System.Collections.Generic;
using BountyStars.Api.State.Bounties.Responses;
using CMS;
using Random = UnityEngine.Random;

/// <summary>
/// How a bounty looks: its species, the species' rig and one part from each of the species'
/// part and eye groups.
/// </summary>
public class BountyVisuals
{
    public Species Species;
    public CharacterRig Rig;
    public List<CharacterParts> CharacterParts;

    /// <summary>
    /// Seeds the global Random with the appearance's seed before picking the parts, so the same
    /// appearance always gives the same look.
    /// </summary>
    public static BountyVisuals CreateFromResponse(BountyAppearanceResponse appearance)
    {
        Random.seed = appearance.Seed;
        Species species = MainController.Instance.CMSData.SpeciesData[appearance.SpeciesId];
        var visuals = new BountyVisuals
        {
            Species = species,
            Rig = species.Rig,
            CharacterParts = new List<CharacterParts>()
        };
        foreach (CharacterPartsGroups group in species.CharacterPartsGroups)
        {
            visuals.CharacterParts.Add(group.Parts[Random.Range(0, group.Parts.Length)]);
        }
        foreach (CharacterPartsGroups group in species.EyeGroups)
        {
            visuals.CharacterParts.Add(group.Parts[Random.Range(0, group.Parts.Length)]);
        }
        return visuals;
    }
}
