/*
 * Reports the onboarding step "hub_player_clicks_recruit_crew" each time the player clicks the
 * hub's gacha button.
 */
using UnityEngine;

public class GachaHubSceneAnalyicsComponent : HubSceneAnalyticsComponent
{
    protected override string StepId
    {
        get { return "hub_player_clicks_recruit_crew"; }
    }

    protected override GameObject GetButton(HubScene hub)
    {
        return hub.Tutorial_GetGachaButton();
    }
}
