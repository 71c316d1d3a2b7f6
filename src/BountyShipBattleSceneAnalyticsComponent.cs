/*
 * Reports the ship battle onboarding steps as progress events with type onboarding. Awake picks
 * one of two id lists depending on whether the campaign has a ship consumable. Each continued or
 * closed tutorial prompt then sends the next id from that list through one shared index, and the
 * prompt handlers detach after the last one. Battle start and the first turn taken send fixed ids,
 * and the turn id is sent only once.
 */
using SpaceBattle;
using UnityEngine;

public class BountyShipBattleSceneAnalyticsComponent : MonoBehaviour
{
	private SpaceBattle.BattleScene _sceneController;

	private TutorialController _tutorialController;
	private SpaceBattleUI _uiController;

	private string[] _withCargoIdsArray = new string[]{
		"012b_i_kitted_out_our_ships_with_extra_firepower", 
		"012c_now_seems_like_a_pretty_good_time", 
		"012d_player_selects_mothership",
		"012e_player_activates_ability",
		"012f_ability_activated", 
		"012g_player_opens_cargo_bay", 
		"012h_player_selects_missile",
		"012i_missile_standing_by",
		"012j_drag_to_position", 
		"012l_enemy_ship_breached",
	};

	/// <summary>
	/// Leaves out the cargo and missile prompts 012f to 012i, which appear only in the ten-step
	/// list above.
	/// </summary>
	private string[] _withoutCargoIdsArray = new string[]{
		"012b_i_kitted_out_our_ships_with_extra_firepower", 
		"012c_now_seems_like_a_pretty_good_time", 
		"012d_player_selects_mothership",
		"012e_player_activates_ability",
		"012j_drag_to_position",
		"012l_enemy_ship_breached",
	};

	/// <summary>
	/// Points at one of the two lists, chosen in Awake; it sets how many prompts produce events,
	/// ten or six.
	/// </summary>
	private string[] _idsArrayRef;

	private int _promptIndexTracker;

	private void Awake()
	{
		_sceneController = FindObjectOfType<SpaceBattle.BattleScene>();
		_sceneController.OnBattleStart += OnBattleStart;

		_tutorialController = FindObjectOfType<TutorialController>();
		_tutorialController.OnTutorialPromptContinue += OnTutorialPromptContinue;
		_tutorialController.OnTutorialPromptClosed += OnTutorialPromptClosed;

		// Decided once in Awake, so gaining or using a consumable later in the battle does not
		// switch lists.
		if (User.Instance.CampaignData.HasShipConsumable())
		{
			_idsArrayRef = _withCargoIdsArray;
		}
		else
		{
			_idsArrayRef = _withoutCargoIdsArray;
		}

		_uiController = FindObjectOfType<SpaceBattleUI>();
		_uiController.OnTurnTaken += OnTurnTaken;
	}

	private void OnBattleStart()
	{
		Debug.Log("OnBattleStart 012a_battle_loads_in");
		var trackingProps = new System.Collections.Generic.Dictionary<string, object>()
		{
			{ "type", "onboarding" },
			{ "id", "012a_battle_loads_in" },
			{ "action", "complete" }
		};
		AnalyticsController.Track("progress", trackingProps);
	}

	/// <summary>
	/// The index argument is not used; the step comes from the tracker, which both prompt handlers
	/// advance.
	/// </summary>
	private void OnTutorialPromptContinue(int index)
	{
		if (_promptIndexTracker >= _idsArrayRef.Length)
		{
			return;
		}

		Debug.Log("OnTutorialPromptContinue " + _idsArrayRef[_promptIndexTracker]);
		var trackingProps = new System.Collections.Generic.Dictionary<string, object>()
		{
			{ "type", "onboarding" },
			{ "id", _idsArrayRef[_promptIndexTracker] },
			{ "action", "complete" }
		};
		AnalyticsController.Track("progress", trackingProps);

		_promptIndexTracker += 1;
		// With the cargo list the handlers detach after the tenth prompt, without it after the
		// sixth.
		if (_promptIndexTracker == _idsArrayRef.Length)
		{
			_tutorialController.OnTutorialPromptContinue -= OnTutorialPromptContinue;
			_tutorialController.OnTutorialPromptClosed -= OnTutorialPromptClosed;
		}
	}

	private void OnTutorialPromptClosed()
	{
		if (_promptIndexTracker >= _idsArrayRef.Length)
		{
			return;
		}

		Debug.Log("OnTutorialPromptClosed " + _idsArrayRef[_promptIndexTracker]);
		var trackingProps = new System.Collections.Generic.Dictionary<string, object>()
		{
			{ "type", "onboarding" },
			{ "id", _idsArrayRef[_promptIndexTracker] },
			{ "action", "complete" }
		};
		AnalyticsController.Track("progress", trackingProps);

		_promptIndexTracker += 1;
		if (_promptIndexTracker == _idsArrayRef.Length)
		{
			_tutorialController.OnTutorialPromptContinue -= OnTutorialPromptContinue;
			_tutorialController.OnTutorialPromptClosed -= OnTutorialPromptClosed;
		}
	}

	/// <summary>
	/// The 012k step falls between 012j and 012l in order, but it is sent from its own event rather
	/// than through the prompt list.
	/// </summary>
	private void OnTurnTaken()
	{
		Debug.Log("OnTurnTaken " + "012k_player_taps_'go'");
		var trackingProps = new System.Collections.Generic.Dictionary<string, object>()
		{
			{ "type", "onboarding" },
			{ "id", "012k_player_taps_\'go\'" },
			{ "action", "complete" }
		};
		AnalyticsController.Track("progress", trackingProps);

		// Detaches after the first turn, so only that turn is reported.
		_uiController.OnTurnTaken -= OnTurnTaken;
	}

	private void OnDestroy()
	{
		// Only the tutorial handlers are removed here; removing a handler that is already detached
		// does nothing.
		_tutorialController.OnTutorialPromptContinue -= OnTutorialPromptContinue;
		_tutorialController.OnTutorialPromptClosed -= OnTutorialPromptClosed;
	}
}
