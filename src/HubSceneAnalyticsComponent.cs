using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reports the onboarding step of a hub tutorial: the player clicking the button the tutorial
/// leads to, once per click with the same id.
/// </summary>
public abstract class HubSceneAnalyticsComponent : MonoBehaviour
{
    protected abstract string StepId { get; }

    protected abstract GameObject GetButton(HubScene hub);

    void Awake()
    {
        // Needs the HubScene on the same object, with its buttons in place.
        GetButton(GetComponent<HubScene>()).GetComponent<tk2dUIItem>().OnClick += OnClick;
    }

    void OnClick()
    {
        Dictionary<string, object> customData = new Dictionary<string, object>();
        customData.Add("type", "onboarding");
        customData.Add("id", StepId);
        customData.Add("action", "complete");

        AnalyticsController.Track("progress", customData);
        Debug.Log("OnClick " + StepId);
    }
}
