/*
 * Seven cargo kinds, Weapon as 0 through CrewBattleConsumable as 6.
 */
namespace BountyStars.Api.State.Campaigns
{
    public enum CargoType
    {
        Weapon,
        XpItem,
        EvolutionItem,
        Schematic,
        GoldenSchematic,
        Contraband,
        CrewBattleConsumable
    }
}
