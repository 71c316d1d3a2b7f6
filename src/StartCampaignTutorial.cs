using UnityEngine;

/// <summary>
/// The hub's step of the tutorial that has the player start the first campaign (campaign_start).
/// </summary>
public class StartCampaignTutorial : HubTutorial
{
    protected override string PromptKey
    {
        get { return "tutorial_hub_campaign_start"; }
    }

    protected override GameObject GetButton(HubScene hub)
    {
        return hub.Tutorial_GetCampaignButton();
    }
}
