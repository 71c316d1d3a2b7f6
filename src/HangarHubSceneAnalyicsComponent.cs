/*
 * Reports the onboarding step "hub_player_clicks_hangar" each time the player clicks the hub's
 * ships button.
 */
using UnityEngine;

public class HangarHubSceneAnalyicsComponent : HubSceneAnalyticsComponent
{
    protected override string StepId
    {
        get { return "hub_player_clicks_hangar"; }
    }

    protected override GameObject GetButton(HubScene hub)
    {
        return hub.Tutorial_GetShipsButton();
    }
}
