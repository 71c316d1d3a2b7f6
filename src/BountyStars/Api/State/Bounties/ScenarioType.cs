namespace BountyStars.Api.State.Bounties
{
    /// <summary>
    /// Implicit values 0 to 11; Clue is 11.
    /// </summary>
    public enum ScenarioType
    {
        CrewBattle,
        ShipBattle,
        CrewShipBattle,
        BountyBattle,
        HelpfulChoice,
        NeutralChoice,
        UnhelpfulChoice,
        HelpfulFlavour,
        NeutralFlavour,
        UnhelpfulFlavour,
        Shop,
        Clue
    }
}
