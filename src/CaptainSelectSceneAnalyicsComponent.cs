/*
 * Sends a fixed onboarding "progress" event each time the captain selection scene's controller
 * raises its confirm event. Awake subscribes and needs that controller present in the scene.
 */
using UnityEngine;
using System.Collections.Generic;

public class CaptainSelectSceneAnalyicsComponent : MonoBehaviour
{
    private CaptainSelect.CaptainSelectScene _sceneController;

    void Awake()
    {
        _sceneController = GameObject.FindObjectOfType<CaptainSelect.CaptainSelectScene>();
        _sceneController.OnConfirm += OnConfirm;
    }

    void OnConfirm()
    {
        Dictionary<string, object> customData = new Dictionary<string, object>();
        customData.Add("type", "onboarding");
        customData.Add("id", "015a_player_confirms_name_and_avatar");
        customData.Add("action", "complete");

        AnalyticsController.Track("progress", customData);
        Debug.Log("OnConfirm" + "015a_player_confirms_name_and_avatar");
    }
}
