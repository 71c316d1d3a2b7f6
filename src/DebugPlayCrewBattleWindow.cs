/*
 * Debug IMGUI window that lets a tester pick up to four crew member definitions and launch a crew
 * battle with them. Awake copies every crew definition from the CMS data into _crew, and OnGUI
 * then draws one of two screens depending on _state. The setup screen lists, adds and removes
 * selections. Tapping a name switches to the picker screen, which writes the chosen definition
 * back into the remembered slot and returns to setup. Play builds dummy player crew and ships and
 * a two-node star map, starts the mission and loads the crew battle scene.
 */
using UnityEngine;
using System.Collections.Generic;
using CMS;
using BountyStars.UserModel;

using System;

public class DebugPlayCrewBattleWindow : MonoBehaviour
{
    enum State
    {
        BattleSetup,
        SelectCrew,
    }

    /// <summary>
    /// Chosen definitions, one per slot. The setup screen caps this list at four entries, and the
    /// same definition may appear in more than one slot.
    /// </summary>
    List<CMS.CrewMemberDefinition> _selectedCrew = new List<CMS.CrewMemberDefinition>(4);
    /// <summary>
    /// The slot in _selectedCrew that the picker screen overwrites. It is set when a name button is
    /// pressed on the setup screen.
    /// </summary>
    int _selectingCrewNameIdx;

    State _state;

    void Awake()
    {
        foreach (CMS.CrewMemberDefinition definition in MainController.Instance.CMSData.CrewMemberDefinitionData.Values)
        {
            _crew.Add(definition);
        }
    }

    List<CMS.CrewMemberDefinition> _crew = new List<CMS.CrewMemberDefinition>();

    void OnGUI()
    {
        switch (_state)
        {
            case State.BattleSetup:
                GUILayout.BeginVertical();
                GUILayout.Label("CREW");
                // Removal waits until after the loop so the list is not shortened while it is
                // still being drawn and indexed.
                int removeIdx = -1;
                for (int j = 0; j < _selectedCrew.Count; j++)
                {
                    GUILayout.BeginHorizontal();
                    if (GUILayout.Button(_selectedCrew[j].Name))
                    {
                        _state = State.SelectCrew;
                        _selectingCrewNameIdx = j;
                    }

                    if (GUILayout.Button("Remove"))
                    {
                        removeIdx = j;
                    }

                    GUILayout.EndHorizontal();
                }

                if (removeIdx >= 0)
                {
                    _selectedCrew.RemoveAt(removeIdx);
                }

                if (_selectedCrew.Count < 4)
                {
                    if (GUILayout.Button("Add crew member"))
                    {
                        // Each new slot starts as the first definition, and the tester can then
                        // tap its name to change it.
                        _selectedCrew.Add(_crew[0]);
                    }
                }

                if (_selectedCrew.Count > 0)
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
                for (int i = 0; i < _crew.Count; i++)
                {
                    GUILayout.BeginHorizontal();
                    if (GUILayout.Button(_crew[i].Name))
                    {
                        // This replaces the entry in the slot instead of inserting one, so picking
                        // never changes the number of selections.
                        _selectedCrew[_selectingCrewNameIdx] = _crew[i];
                        _state = State.BattleSetup;
                    }
                    GUILayout.EndHorizontal();
                }
                GUILayout.EndVertical();
                break;
        }
    }

    void PlayButton()
    {
        // Builds parallel arrays holding one dummy crew member and one dummy ship per selected
        // slot, with the slot index as the id string. With two selections, the ids are "0" and
        // "1".
        CrewMember[] crew = new CrewMember[_selectedCrew.Count];
        Ship[] ships = new Ship[_selectedCrew.Count];
        for (int i = 0; i < _selectedCrew.Count; i++)
        {
            crew[i] = CrewMember.GenerateDummyCrewMember(i.ToString(), _selectedCrew[i].Id, 1, 0);
            ships[i] = BountyStars.UserModel.Ship.GenerateDummyShip(i.ToString(), "test_assaultling");
        }

        User.Instance.MissionData.Debug_SetPlayerData(crew, ships);

        // we'll set up a simple starmap that just has a crewbattle as the first event node and a bounty battle as the second
        StarMapNode[] nodes = new StarMapNode[2];
        nodes[0] = new StarMapNode();
        nodes[0].Id = 0;
        nodes[0].EventType = CMS.Events.EventType.CrewBattle;
        nodes[1] = new StarMapNode();
        nodes[1].Id = 1;
        nodes[1].EventType = CMS.Events.EventType.BountyBattle;

        // Starts the mission on node 0, which is the crew battle node built above.
        User.Instance.MissionData.BountyData.SetCurrentNodeId(0);
        User.Instance.MissionData.BountyData.SetBountyId(1);
        User.Instance.MissionData.Debug_AssignNavData(-1, 0, nodes, null);
        User.Instance.MissionData.Debug_StartMission(new BountyProfile());
        BountyStars.SceneManager.LoadScene(BountyStars.SceneManager.SceneName.CrewBattle, BountyStars.SceneManager.SceneName.Bootstrap);
    }
}
