/*
 * Eighteen bounty step kinds valued 0 to 17; each of the three battle kinds is followed by its End
 * kind, and Any and Clue come last.
 */
namespace BountyStars.Api.State.Bounties
{
    public enum BountyStepType
    {
        Start,
        CrewBattle,
        CrewBattleEnd,
        ShipBattle,
        ShipBattleEnd,
        BountyBattle,
        BountyBattleEnd,
        HelpfulChoice,
        NeutralChoice,
        UnhelpfulChoice,
        HelpfulFlavour,
        NeutralFlavour,
        UnhelpfulFlavour,
        Shop,
        Move,
        Finish,
        Any,
        Clue
    }
}
