using System.Collections.Generic;
using CMS;

/// <summary>
/// The rules the evolution screen shows.
/// </summary>
public static class EvolutionUI
{
    /// <summary>
    /// A crew member can evolve when the items held include an evolution item of its rarity.
    /// </summary>
    public static bool CanEvolve(CrewMember crewMember, List<EvolutionItem> evolutionItems)
    {
        foreach (EvolutionItem item in evolutionItems)
        {
            if (item.Rarity == crewMember.CMSDef.Rarity)
            {
                return true;
            }
        }
        return false;
    }
}
