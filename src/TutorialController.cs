using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Runs the tutorial prompts of a scene and tells listeners how each prompt ended. Which
/// tutorials the player has completed is kept in PlayerPrefs. The static prompt, arrow and dim
/// calls act through the scene's controller.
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

    private const float DimFadeSeconds = 0.25f;

    /// <summary>
    /// The layer that dims the screen behind tutorial prompts; what sits in front of it (at a lower
    /// z) stays bright.
    /// </summary>
    public tk2dSprite TutorialDim;

    /// <summary>
    /// Shows the prompt whose pages are the localised string promptId, split at each '|', each
    /// page passed through textModifier when there is one. With dimBackground the tutorial dim
    /// shows until the prompt closes.
    /// </summary>
    public static TutorialPrompt ShowPrompt(string promptId, Func<string, string> textModifier, bool dimBackground)
    {
        TutorialController controller = FindObjectOfType<TutorialController>();
        string[] pages = LocalisedStrings.FindStringForKey(promptId).Split('|');
        if (textModifier != null)
        {
            for (int i = 0; i < pages.Length; i++)
            {
                pages[i] = textModifier(pages[i]);
            }
        }

        var prompt = Instantiate(Resources.Load("Tutorial/TutorialPrompt") as GameObject).GetComponent<TutorialPrompt>();
        prompt.transform.parent = controller.transform;
        prompt.transform.position = new Vector3(0f, 0f, GetTutorialDimZPosition() - 1f);
        if (dimBackground)
        {
            ToggleTutorialDim(true, null, false);
        }
        prompt.Init(controller, pages, dimBackground);
        return prompt;
    }

    /// <summary>
    /// A blue arrow at position, turned by angle degrees about z (at 0 it points down), at the
    /// given scale.
    /// </summary>
    public static GameObject SpawnBlueArrow(Vector3 position, float angle, float scale)
    {
        var arrow = Instantiate(Resources.Load("Tutorial/BlueArrow") as GameObject);
        arrow.transform.parent = FindObjectOfType<TutorialController>().transform;
        arrow.transform.position = position;
        arrow.transform.Rotate(new Vector3(0f, 0f, angle));
        arrow.transform.localScale = scale * Vector3.one;
        return arrow;
    }

    /// <summary>
    /// Shows or hides the tutorial dim, fading it when animated, then calls onComplete.
    /// </summary>
    public static void ToggleTutorialDim(bool isVisible, Action onComplete, bool isAnimated)
    {
        TutorialController controller = FindObjectOfType<TutorialController>();
        if (isAnimated)
        {
            controller.StartCoroutine(controller.FadeDim(isVisible, onComplete));
            return;
        }

        controller.TutorialDim.gameObject.SetActive(isVisible);
        if (onComplete != null)
        {
            onComplete();
        }
    }

    public static float GetTutorialDimZPosition()
    {
        return FindObjectOfType<TutorialController>().TutorialDim.transform.position.z;
    }

    /// <summary>
    /// Fades between clear and the dim's own alpha over DimFadeSeconds.
    /// </summary>
    private IEnumerator FadeDim(bool isVisible, Action onComplete)
    {
        Color colour = TutorialDim.color;
        float alpha = colour.a;
        TutorialDim.gameObject.SetActive(true);
        for (float t = 0f; t < DimFadeSeconds; t += Time.deltaTime)
        {
            colour.a = alpha * (isVisible ? t / DimFadeSeconds : 1f - t / DimFadeSeconds);
            TutorialDim.color = colour;
            yield return null;
        }

        colour.a = alpha;
        TutorialDim.color = colour;
        TutorialDim.gameObject.SetActive(isVisible);
        if (onComplete != null)
        {
            onComplete();
        }
    }
}
