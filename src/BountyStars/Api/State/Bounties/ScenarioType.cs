namespace BountyStars.Api.State.Bounties
{
    /// <summary>
    /// Implicit values 0 to 12; Clue is 11 and None, a node with no scenario, is 12.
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
        Clue,
        None
    }
}
