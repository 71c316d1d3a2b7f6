namespace CMS.Events
{
    /// <summary>
    /// What happens at a star map node. Converted by name to and from the server's ScenarioType,
    /// so the names match it.
    /// </summary>
    public enum EventType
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
