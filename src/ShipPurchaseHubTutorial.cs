using UnityEngine;

/// <summary>
/// The hub's step of the tutorial that has the player get a ship in the hangar (ship_shopping).
/// </summary>
public class ShipPurchaseHubTutorial : HubTutorial
{
    protected override string PromptKey
    {
        get { return "tutorial_hub_ship_shopping"; }
    }

    protected override GameObject GetButton(HubScene hub)
    {
        return hub.Tutorial_GetShipsButton();
    }
}
