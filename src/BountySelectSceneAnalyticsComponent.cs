/*
 * Reports two bounty select onboarding steps as progress events: choosing a target and pressing
 * go. Each handler detaches itself after its first call, so each id is sent once per subscription.
 */
using UnityEngine;

public class BountySelectSceneAnalyticsComponent : MonoBehaviour
{
	private BountySelect.BountySelectScene _sceneController;

	/// <summary>
	/// Expects a BountySelectScene to exist already; both events are subscribed here and nowhere
	/// else.
	/// </summary>
	private void Awake()
	{
		_sceneController = FindObjectOfType<BountySelect.BountySelectScene>();
		_sceneController.Tutorial_GetBountySelectPanelHolder().OnSelected += OnBountySelected;
		_sceneController.OnConfirm += OnConfirm;
	}

	private void OnBountySelected()
	{
		Debug.Log("OnBountySelected " + "018h_player_chooses_a_target");
		var trackingProps = new System.Collections.Generic.Dictionary<string, object>()
		{
			{ "type", "onboarding" },
			{ "id", "018h_player_chooses_a_target" },
			{ "action", "complete" }
		};
		AnalyticsController.Track("progress", trackingProps);

		_sceneController.Tutorial_GetBountySelectPanelHolder().OnSelected -= OnBountySelected;
	}

	private void OnConfirm()
	{
		Debug.Log("OnConfirm " + "018i_player_clicks_go");
		var trackingProps = new System.Collections.Generic.Dictionary<string, object>()
		{
			{ "type", "onboarding" },
			{ "id", "018i_player_clicks_go" },
			{ "action", "complete" }
		};
		AnalyticsController.Track("progress", trackingProps);

		_sceneController.OnConfirm -= OnConfirm;
	}
}
