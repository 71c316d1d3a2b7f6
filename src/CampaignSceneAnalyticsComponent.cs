/*
 * Sends onboarding "progress" analytics events for the campaign scene. One event fires when the
 * scene controller raises its start event. One more fires per tutorial prompt step, whether the
 * prompt was continued or closed. Both tutorial handlers share a single counter into a fixed list
 * of four ids, so each step reports the next id in order. Once the fourth id is sent, both
 * handlers unsubscribe. Awake needs both controllers in the scene, or the subscriptions throw on a
 * null reference.
 */
using UnityEngine;
using System.Collections.Generic;

public class CampaignSceneAnalyticsComponent : MonoBehaviour
{
    private Campaign.CampaignScene _sceneController;
    private TutorialController _tutorialController;
    
    private int _indexTracker;
    /// <summary>
    /// Ids are reported in this order, one per prompt step, and the array length decides when
    /// tutorial tracking stops.
    /// </summary>
    private string[] _idsArray = new string[]
    {
        "018c_new_captain",
        "018d_only_rank_one",
        "018e_do_well",
        "018f_who_knows"
    };

    void Awake()
    {
        _sceneController = GameObject.FindObjectOfType<Campaign.CampaignScene>();
        _sceneController.OnStart += OnStart;

        _tutorialController = GameObject.FindObjectOfType<TutorialController>();
        _tutorialController.OnTutorialPromptContinue += OnTutorialPromptContinue;
        _tutorialController.OnTutorialPromptClosed += OnTutorialPromptClosed;
    }

    void OnTutorialPromptContinue(int index)
    {
        // Ignores events that arrive after every id has been reported, which would otherwise index
        // past the array.
        if(_indexTracker >= _idsArray.Length)
        {
            return;
        }
        Debug.Log("OnTutorialPromptContinue " + _idsArray[_indexTracker]);

        Dictionary<string, object> customData = new Dictionary<string, object>();
        customData.Add("type", "onboarding");
        customData.Add("id", _idsArray[_indexTracker]);
        customData.Add("action", "complete");

        AnalyticsController.Track("progress", customData);

        // The close handler advances this same counter, so after three steps of any kind the
        // tracker is 3, and this step sends the fourth id.
        _indexTracker++;

        // After the last id both handlers detach, so later prompts send nothing.
        if(_indexTracker == _idsArray.Length)
        {
            _tutorialController.OnTutorialPromptClosed -= OnTutorialPromptClosed;
            _tutorialController.OnTutorialPromptContinue -= OnTutorialPromptContinue;
        }
    }

    void OnTutorialPromptClosed()
    {
        if(_indexTracker >= _idsArray.Length)
        {
            return;
        }
        Debug.Log("OnTutorialPromptClosed " + _idsArray[_indexTracker]);

        Dictionary<string, object> customData = new Dictionary<string, object>();
        customData.Add("type", "onboarding");
        customData.Add("id", _idsArray[_indexTracker]);
        customData.Add("action", "complete");

        AnalyticsController.Track("progress", customData);

        _indexTracker++;

        if (_indexTracker == _idsArray.Length)
        {
            _tutorialController.OnTutorialPromptClosed -= OnTutorialPromptClosed;
            _tutorialController.OnTutorialPromptContinue -= OnTutorialPromptContinue;
        }
    }

    /// <summary>
    /// Unlike the prompt steps, this event is sent every time the start event is raised.
    /// </summary>
    void OnStart()
    {
        Debug.Log("OnStart " + "018g_player_clicks_begin_hunt");

        Dictionary<string, object> customData = new Dictionary<string, object>();
        customData.Add("type", "onboarding");
        customData.Add("id", "018g_player_clicks_begin_hunt");
        customData.Add("action", "complete");

        AnalyticsController.Track("progress", customData);
    }

    void OnDestroy()
    {
        // Removing handlers that already detached after the last id has no effect.
        _tutorialController.OnTutorialPromptContinue -= OnTutorialPromptContinue;
        _tutorialController.OnTutorialPromptClosed -= OnTutorialPromptClosed;
    }
}
