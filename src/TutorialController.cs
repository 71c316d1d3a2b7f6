using System;
using UnityEngine;

/// <summary>
/// Runs the tutorial prompts of a scene and tells listeners how each prompt ended. Which
/// tutorials the player has completed is kept in PlayerPrefs.
/// </summary>
public class TutorialController : MonoBehaviour
{
    private const string CompletedPrefsKeyPrefix = "tutorial_completed_";

    /// <summary>
    /// A prompt was continued; the argument is the index of the prompt's page.
    /// </summary>
    public event Action<int> OnTutorialPromptContinue;

    /// <summary>
    /// A prompt was closed without continuing.
    /// </summary>
    public event Action OnTutorialPromptClosed;

    public static bool IsTutorialCompleted(string tutorialId)
    {
        return PlayerPrefs.GetInt(CompletedPrefsKeyPrefix + tutorialId) == 1;
    }

    /// <summary>
    /// Called by the prompt on show when the player continues it.
    /// </summary>
    public void PromptContinued(int index)
    {
        if (OnTutorialPromptContinue != null)
        {
            OnTutorialPromptContinue(index);
        }
    }

    /// <summary>
    /// Called by the prompt on show when the player closes it.
    /// </summary>
    public void PromptClosed()
    {
        if (OnTutorialPromptClosed != null)
        {
            OnTutorialPromptClosed();
        }
    }
}
