/*
 * Gives the hub analytics base class this step's id and the hub's campaign button.
 */
using UnityEngine;

public class StartCampaignHubSceneAnalyicsComponent : HubSceneAnalyticsComponent
{
    protected override string StepId
    {
        get { return "hub_player_clicks_campaign"; }
    }

    protected override GameObject GetButton(HubScene hub)
    {
        // This is the same campaign button that StartCampaignTutorial uses.
        return hub.Tutorial_GetCampaignButton();
    }
}
