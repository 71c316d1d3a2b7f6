/*
 * Reports the crew battle onboarding steps as progress events with type onboarding. Battle start
 * and battle end send fixed ids. Each tutorial prompt that is continued or closed sends the next
 * id from a six-entry list, with both handlers advancing one shared index, and after the sixth
 * step the prompt handlers unsubscribe themselves.
 */
using UnityEngine;

public class BountyCrewBattleSceneAnalyicsComponent : MonoBehaviour
{
	private CrewBattle.CrewBattleScene _sceneController;
	private TutorialController _tutorialController;

	private string[] _idsArray = new string[]{
		"013b_take_that_suckers", 
		"013c_player_selects_ability", 
		"013d_player_taps_the_target", 
		"013e_trigger_finger_will_do_extra_damage_now", 
		"013f_trigger_finger", 
		"013g_on_the_ropes",
	};
	/// <summary>
	/// Index of the next id to send; every call to either prompt handler advances it by one.
	/// </summary>
	private int _promptIndexTracker;

	/// <summary>
	/// The CrewBattleScene and the TutorialController must already exist when Awake runs, since the
	/// objects found here are used without a null check.
	/// </summary>
	private void Awake()
	{
		_sceneController = FindObjectOfType<CrewBattle.CrewBattleScene>();
		_sceneController.OnBattleStart += OnBattleStart;
		_sceneController.OnBattleEnd += OnBattleEnd;

		_tutorialController = FindObjectOfType<TutorialController>();
		_tutorialController.OnTutorialPromptContinue += OnTutorialPromptContinue;
		_tutorialController.OnTutorialPromptClosed += OnTutorialPromptClosed;
	}

	private void OnBattleStart()
	{
		var trackingProps = new System.Collections.Generic.Dictionary<string, object>()
		{
			{ "type", "onboarding" },
			{ "id", "013a_battle_loads_in" },
			{ "action", "complete" }
		};
		AnalyticsController.Track("progress", trackingProps);
		Debug.Log("OnStartedBattle " + "013a_battle_loads_in");
	}

	/// <summary>
	/// The index argument is not used; the step comes from the tracker alone.
	/// </summary>
	private void OnTutorialPromptContinue(int index)
	{
		// Stops events that arrive after the last id has already been sent.
		if (_promptIndexTracker >= _idsArray.Length)
		{
			return;
		}

		Debug.Log("OnTutorialPromptContinue " + _idsArray[_promptIndexTracker]);
		var trackingProps = new System.Collections.Generic.Dictionary<string, object>()
		{
			{ "type", "onboarding" },
			{ "id", _idsArray[_promptIndexTracker] },
			{ "action", "complete" }
		};
		AnalyticsController.Track("progress", trackingProps);

		_promptIndexTracker += 1;
		// Once all six ids are sent, the prompt handlers detach, leaving only the battle start and
		// end handlers.
		if (_promptIndexTracker == _idsArray.Length)
		{
			_tutorialController.OnTutorialPromptContinue -= OnTutorialPromptContinue;
			_tutorialController.OnTutorialPromptClosed -= OnTutorialPromptClosed;
		}
	}

	private void OnTutorialPromptClosed()
	{
		if (_promptIndexTracker >= _idsArray.Length)
		{
			return;
		}

		Debug.Log("OnTutorialPromptClosed " + _idsArray[_promptIndexTracker]);
		var trackingProps = new System.Collections.Generic.Dictionary<string, object>()
		{
			{ "type", "onboarding" },
			{ "id", _idsArray[_promptIndexTracker] },
			{ "action", "complete" }
		};
		AnalyticsController.Track("progress", trackingProps);

		_promptIndexTracker += 1;
		if (_promptIndexTracker == _idsArray.Length)
		{
			_tutorialController.OnTutorialPromptContinue -= OnTutorialPromptContinue;
			_tutorialController.OnTutorialPromptClosed -= OnTutorialPromptClosed;
		}
	}

	private void OnBattleEnd()
	{
		var trackingProps = new System.Collections.Generic.Dictionary<string, object>()
		{
			{ "type", "onboarding" },
			{ "id", "013h_player_dismisses_victory_popup" },
			{ "action", "complete" }
		};
		AnalyticsController.Track("progress", trackingProps);
		Debug.Log("OnBattleEnd " + "013h_player_dismisses_victory_popup");
	}

	private void OnDestroy()
	{
		// Removing a handler that is already detached does nothing, so this is harmless after the
		// handlers remove themselves.
		_tutorialController.OnTutorialPromptContinue -= OnTutorialPromptContinue;
		_tutorialController.OnTutorialPromptClosed -= OnTutorialPromptClosed;
	}
}
