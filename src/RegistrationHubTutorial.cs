using UnityEngine;

/// <summary>
/// The hub's step of the tutorial that has the player recruit a crew member for free (free_gacha).
/// </summary>
public class RegistrationHubTutorial : HubTutorial
{
    protected override string PromptKey
    {
        get { return "tutorial_hub_free_gacha"; }
    }

    protected override GameObject GetButton(HubScene hub)
    {
        return hub.Tutorial_GetGachaButton();
    }
}
