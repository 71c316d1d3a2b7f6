/*
 * Provides an immediate-mode GUI for picking up to four ship and crew pairs and starting a
 * simulated ship battle with them. Awake copies the crew and ship ids from the CMS data once, and
 * OnGUI then draws one of three screens chosen by _state. On the setup screen, clicking a ship or
 * crew name stores that row in _selectingIdx and opens a picker screen. The picker writes the
 * choice back into that row and returns to setup. Play turns the pairs into dummy crew and ships,
 * writes them and a two-node star map into the user's mission data, starts the mission and loads
 * the battle scene.
 */
using System;
using System.Collections.Generic;
using BountyStars.UserModel;
using CMS;
using CMS.Events;
using Rennelor;
using UnityEngine;

/// <summary>
/// Allows setting up multiple ally ships with crew and starting a ship battle
/// </summary>
public class DebugPlayShipBattleWindow : MonoBehaviour
{
    /// <summary>
    /// Id lists for the pickers. The Add button defaults to index 0, so at least one crew and one
    /// ship definition must exist.
    /// </summary>
    private string[] _crewIDs;
    private string[] _shipIDs;


    /// <summary>
    /// Row of _configuration that the open picker writes into; it is set whenever a name button on
    /// the setup screen is clicked.
    /// </summary>
    private int _selectingIdx;
    private int _selectingCargoIdx;


    private State _state;

    /// <summary>
    /// Setup rows in display order; PlayButton makes row 0 the mothership.
    /// </summary>
    private List<ShipCrewPair> _configuration = new List<ShipCrewPair>(4); // 4 is max number of players we would plan to have


	// Use this for initialization
	private void Awake ()
	{
	    // The keys are copied into arrays once so the GUI can index them every frame; the same
	    // list is cleared and reused for the ship ids.
	    List<string> ids = new List<string>(256);
        foreach (var crewId in MainController.Instance.CMSData.CrewMemberDefinitionData.Keys)
        {
            ids.Add(crewId);
        }
	    _crewIDs = ids.ToArray();

	    ids.Clear();
	    foreach (var shipId in MainController.Instance.CMSData.PlayerShipsData.Keys)
	    {
	        ids.Add(shipId);
        }

	    _shipIDs = ids.ToArray();
	}

    private void OnGUI()
    {
        switch (_state)
        {
            case State.BattleSetup:
                GUILayout.BeginVertical();
                GUILayout.Label("SHIPS (and crew)");
                // Removal is deferred until after the loop so the row indices stay valid while the
                // rest of this pass is drawn.
                int removeAt = -1;
                for (int i = 0; i < _configuration.Count; i++)
                {
                    GUILayout.BeginHorizontal();
                    if (GUILayout.Button(_configuration[i].ShipId))
                    {
                        _state = State.SelectShip;
                        _selectingIdx = i;
                    }

                    // Ship ids only ever come from the PlayerShipsData keys, so this lookup finds
                    // a definition.
                    var playerShipDef = MainController.Instance.CMSData.PlayerShipsData[_configuration[i].ShipId];
                    GUILayout.Label(playerShipDef.Ability.Id);

                    GUILayout.Space(16f);

                    if (GUILayout.Button(_configuration[i].CrewId))
                    {
                        _state = State.SelectCrew;
                        _selectingIdx = i;
                    }
                    GUILayout.Label(BuildCrewAbilitiesString(_configuration[i].CrewId));

                    if (GUILayout.Button("Remove"))
                    {
                        removeAt = i;
                    }
                    GUILayout.EndHorizontal();
                }
                if (removeAt >= 0)
                {
                    _configuration.RemoveAt(removeAt);
                }
                // New rows start with the first ship and crew id. Once four rows exist, the button
                // is not drawn at all.
                if (_configuration.Count < 4 && GUILayout.Button("Add ship"))
                {
                    _configuration.Add(new ShipCrewPair(_shipIDs[0], _crewIDs[0]));
                }

                if (_configuration.Count > 0)
                {
                    GUILayout.Space(16);
                    if (GUILayout.Button("Play"))
                    {
                        PlayButton();
                    }
                }
                GUILayout.EndVertical();
                break;

            case State.SelectCrew:
                GUILayout.BeginVertical();
                // Clicking a crew id overwrites the crew of the row saved in _selectingIdx and
                // returns to the setup screen.
                for (int i = 0; i < _crewIDs.Length; i++)
                {
                    GUILayout.BeginHorizontal();
                    if (GUILayout.Button(_crewIDs[i]))
                    {
                        _configuration[_selectingIdx].CrewId = _crewIDs[i];
                        _state = State.BattleSetup;
                    }
                    GUILayout.Label(BuildCrewAbilitiesString(_crewIDs[i]));
                    GUILayout.EndHorizontal();
                }

                GUILayout.EndVertical();
                break;

            case State.SelectShip:
                GUILayout.BeginVertical();
                for (int i = 0; i < _shipIDs.Length; i++)
                {
                    if (GUILayout.Button(_shipIDs[i]))
                    {
                        _configuration[_selectingIdx].ShipId = _shipIDs[i];
                        _state = State.BattleSetup;
                    }
                }
                GUILayout.EndVertical();
                break;
        }
    }

    private string BuildCrewAbilitiesString(string crewId)
    {
        return "!!!MISSING!!!";
    }

    private void PlayButton()
    {
        // Each row becomes a dummy crew member and a dummy ship whose id is the row index as a
        // string. For example, rows 0 and 1 give ids "0" and "1".
        CrewMember[] crew = new CrewMember[_configuration.Count];
        Ship[] ships = new Ship[_configuration.Count];
        for (int i = 0; i < _configuration.Count; i++)
        {
            var config = _configuration[i];
            crew[i] = CrewMember.GenerateDummyCrewMember(i.ToString(), config.CrewId, 1, 0);
            ships[i] = Ship.GenerateDummyShip(i.ToString(), config.ShipId);
            ships[i].IsMothership = (i == 0);
        }
        // sorry for setting MissionData directly, but we're hacking for a simulated battle
        User.Instance.MissionData.Debug_SetPlayerData(crew, ships);

        // Node 0 is the ship battle and the current node is set to 0, so the started mission
        // begins on that battle.
        StarMapNode[] nodes = new StarMapNode[2];
        nodes[0] = new StarMapNode();
        nodes[0].EventType = CMS.Events.EventType.ShipBattle;
        nodes[0].Id = 0;

        nodes[1] = new StarMapNode(); // just to make sure there are 2 nodes
        nodes[1].Id = 1;

        User.Instance.MissionData.BountyData.SetCurrentNodeId(0);
        User.Instance.MissionData.BountyData.SetBountyId(1);

        User.Instance.MissionData.Debug_AssignNavData(-1, 0, nodes, null);
        User.Instance.MissionData.Debug_StartMission(new BountyProfile());

        // The scene is loaded only after the player data, navigation data and mission start have
        // all been written.
        BountyStars.SceneManager.LoadScene(BountyStars.SceneManager.SceneName.Battle,
            BountyStars.SceneManager.SceneName.Bootstrap);
    }

    private class ShipCrewPair
    {
        public string ShipId;
        public string CrewId;

        public ShipCrewPair(string shipId, string crewId)
        {
            ShipId = shipId;
            CrewId = crewId;
        }
    }

    private enum State
    {
        BattleSetup,
        SelectCrew,
        SelectShip        
    }
}
