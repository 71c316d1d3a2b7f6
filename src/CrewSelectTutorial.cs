/*
 * Runs the first-time walkthrough of the crew select scene, and removes itself at once when the
 * campaign_start tutorial is already complete. Awake hooks the scene's start event, while Start
 * downloads a portrait and sets a flag that WaitForPortraitRoutine polls before showing the
 * opening prompt. Closing that prompt opens a second, multi-step prompt whose OnContinue handler
 * branches on the step index, moving elements in front of the tutorial dim, toggling colliders and
 * spawning arrows. Steps 1 to 4 each store prompt.Continue in a field, and a one-shot handler
 * calls it when the player clicks skills, clicks the ship button, fills the crew or fills the
 * ships.
 */
using UnityEngine;
using System;
using System.Collections;
using CrewSelect;

public class CrewSelectTutorial : MonoBehaviour
{
    private CrewSelectScene _sceneController;
    private CrewStats _crewStats;
    private Texture2D _portrait;
    private GameObject _arrow;
    private bool _portraitLoaded;
    private Action _onSkillsButtonClick;
    private Action _onCrewSelected;
    private Action _onShipButtonClick;
    private Action _onShipSelected;

    private void Awake()
    {
        if (TutorialController.IsTutorialCompleted("campaign_start"))
        {
            // Only this component is destroyed, and the quick access collider is left as it was on
            // this path.
            Destroy(this);
        }
        else
        {
            Debug.Log("CrewSelectTutorial Awake");
            _sceneController = FindObjectOfType<CrewSelectScene>();
            // StartTutorial unsubscribes itself, so the walkthrough begins on the first scene
            // start event only.
            _sceneController.OnSceneStart += StartTutorial;
            // In this file the quick access collider is re-enabled only on the abort path in
            // StartCrewSelectTutorial.
            TopBar.Instance.QuickAccessButton.GetComponent<Collider>().enabled = false;
        }
    }
    
    private void StartTutorial()
    {
        Debug.Log("CrewSelectTutorial StartTutorial");
        _sceneController.OnSceneStart -= StartTutorial;
        StartCoroutine(WaitForPortraitRoutine());
    }
    
    /// <summary>
    /// Begins the portrait download as early as possible. WaitForPortraitRoutine polls the same
    /// flag, so the opening prompt waits for its portrait; a portrait that cannot be had leaves it
    /// blank.
    /// </summary>
    IEnumerator Start()
    {
        Debug.Log("CrewSelectTutorial Start");
        var character = MainController.Instance.CMSData.CrewMemberDefinitionData["089"];
        // A 256x256 texture that LoadImageIntoTexture fills with the downloaded image, so the
        // prompt keeps a reference that was created before the download finished.
        _portrait = new Texture2D(256, 256);
        _portraitLoaded = false;
        // The failure callback also sets the flag, so neither polling loop waits forever when the
        // download fails.
        Rennelor.DownloadManager.LoadFromCacheOrDownload(this, character.Icon,
            (assetDef, www) =>
            {
                www.LoadImageIntoTexture(_portrait);
                _portraitLoaded = true;
            }, (assetDef, www) => _portraitLoaded = true, true);
            
        while (!_portraitLoaded)
        {
            yield return null;
        }
        Debug.Log("CrewSelectTutorial Start end");
    }

    IEnumerator WaitForPortraitRoutine()
    {
        Debug.Log("WaitForPortraitRoutine");
        while (!_portraitLoaded)
        {
            yield return null;
        }
        // Next stays disabled until step 4, and back is re-enabled in this file only when the
        // tutorial aborts.
        _sceneController.HighlightGoButton(false);
        _sceneController.NextButton.GetComponent<Collider>().enabled = false;
        TopBar.Instance.SetBackButtonEnabled(false);
        var prompt = TutorialController.ShowPrompt("crew_select_start_dialogue", null, true);
        prompt.SetPortrait(_portrait);
        // StartCrewSelectTutorial runs when this opening prompt is closed.
        prompt.OnClose += StartCrewSelectTutorial;
        Debug.Log("WaitForPortraitRoutine end");
    }
    
    private void StartCrewSelectTutorial()
    {
        var unselectedCrew = _sceneController.Tutorial_GetFirstUnselectedCrewMember();
        // Without a crew member to name in the prompt, the tutorial is removed and the quick
        // access, next and back buttons are restored.
        if (unselectedCrew == null)
        {
            Debug.LogError("Could not find unselected crew member, aborting tutorial");
            TopBar.Instance.QuickAccessButton.GetComponent<Collider>().enabled = true;
            _sceneController.NextButton.GetComponent<Collider>().enabled = true;
            TopBar.Instance.SetBackButtonEnabled(true);
            Destroy(this);
            return;
        }

        _crewStats = FindObjectOfType<CrewStats>();
        var prompt = TutorialController.ShowPrompt("crew_select_start", delegate (string text) {
            return text.Replace("[crewname]", unselectedCrew.Name);
        }, true);
        
        // These are captured by the OnContinue closure, so step 2 can put the skills button back
        // at the position recorded in step 1.
        Vector3 buttonPosition = Vector3.zero;
        Vector3 newButtonPosition = Vector3.zero;
        var position = _crewStats.StatsHolder.transform.position;
        var tutPos = position;
        // Setting z to 0.1 less than the dim's z keeps the stats panel drawn over the dim while
        // the first step shows, and step 1 moves it back.
        tutPos.z = TutorialController.GetTutorialDimZPosition() - 0.1f;
        _crewStats.StatsHolder.transform.position = tutPos;
        _crewStats.SkillsButton.GetComponent<Collider>().enabled = false;
        
        prompt.OnContinue += delegate(int index) {
            // With the prompt button toggled off, the step advances when the skills button click
            // calls the stored prompt.Continue.
            if (index == 1)
            {
                prompt.ToggleButton(false);
                _crewStats.StatsHolder.transform.position = position;
                var button = _crewStats.SkillsButton;
                button.GetComponent<Collider>().enabled = true;
                button.OnClick += OnSkillsButtonClick;
                _onSkillsButtonClick = prompt.Continue;
                buttonPosition = button.transform.position;
                newButtonPosition = buttonPosition;
                newButtonPosition.z = TutorialController.GetTutorialDimZPosition() - 0.1f;
                button.transform.position = newButtonPosition;
                // The arrow sits 1.5 units above the raised button and is destroyed in step 2.
                _arrow = TutorialController.SpawnBlueArrow(newButtonPosition + 1.5f * Vector3.up, 0f, 1f);
            }

            if (index == 2)
            {
                _crewStats.SkillsButton.transform.position = buttonPosition;
                Destroy(_arrow);
                // The dim is turned off while the player picks crew, and OnCrewFull advances the
                // prompt once the crew is full.
                TutorialController.ToggleTutorialDim(false, null, false);
                _sceneController.ShipStateButton.GetComponent<Collider>().enabled = false;
                _sceneController.Tutorial_StartGlow();
                _sceneController.OnCrewFull += OnCrewFull;
                _onCrewSelected = prompt.Continue;
            }

            if (index == 3)
            {
                _sceneController.ShipStateButton.GetComponent<Collider>().enabled = true;
                _sceneController.ShipStateButton.OnClick += OnShipsButtonClick;
                _onShipButtonClick = prompt.Continue;
                // This arrow is rotated 180 degrees and placed 1.5 units below the ship button,
                // and step 4 destroys it.
                _arrow = TutorialController.SpawnBlueArrow(_sceneController.ShipStateButton.transform.position + 1.5f * Vector3.down, 180f, 1f);
            }

            if (index == 4)
            {
                Destroy(_arrow);
                _sceneController.NextButton.GetComponent<Collider>().enabled = true;
                // The crew state button stays disabled while ships are chosen, and step 5
                // re-enables it.
                _sceneController.CrewStateButton.GetComponent<Collider>().enabled = false;
                _sceneController.Tutorial_StartShipGlow();
                _sceneController.OnShipsFull += OnShipsSelected;
                _onShipSelected = prompt.Continue;
            }
            if (index == 5)
            {
                // Step 5 restores the dim and the prompt's own button, so the prompt controls
                // progress again.
                TutorialController.ToggleTutorialDim(true, null, false);
                _sceneController.CrewStateButton.GetComponent<Collider>().enabled = true;
                prompt.ToggleButton(true);
            }
        };
    }

    /// <summary>
    /// Each handler below calls its stored Continue at most once, clears it and unsubscribes, so a
    /// repeated event cannot skip a step.
    /// </summary>
    private void OnShipsSelected()
    {
        if (_onShipSelected != null)
        {
            _onShipSelected();
            _onShipSelected = null;
        }
        
        _sceneController.OnShipsFull -= OnShipsSelected;
    }

    private void OnShipsButtonClick()
    {
        if (_onShipButtonClick != null)
        {
            _onShipButtonClick();
            _onShipButtonClick = null;
        }
        
        _sceneController.ShipStateButton.OnClick -= OnShipsButtonClick;
    }

    private void OnCrewFull()
    {
        if (_onCrewSelected != null)
        {
            _onCrewSelected();
            _onCrewSelected = null;
        }
        
        _sceneController.OnCrewFull -= OnCrewFull;
    }

    private void OnSkillsButtonClick()
    {
        if (_onSkillsButtonClick != null)
        {
            _onSkillsButtonClick();
            _onSkillsButtonClick = null;
        }
        
        // Unsubscribing here means later skills button clicks no longer reach the tutorial.
        _crewStats.SkillsButton.OnClick -= OnSkillsButtonClick;
    }
}
