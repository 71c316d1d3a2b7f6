using System;
using UnityEngine;

/// <summary>
/// A tutorial prompt: its pages shown one at a time beside the speaker's portrait. Its button, or
/// a call to Continue, goes on to the next page; on the last page it closes the prompt. The
/// scene's TutorialController hears of each continue and close.
/// </summary>
public class TutorialPrompt : MonoBehaviour
{
    public TMPro.TextMeshPro Text;
    public MeshRenderer Portrait;
    public tk2dUIItem Button;

    /// <summary>
    /// The prompt went on to the page with this index (1 for the second page).
    /// </summary>
    public event Action<int> OnContinue;

    public event Action OnClose;

    private TutorialController _controller;
    private string[] _pages;
    private int _pageIndex;
    private bool _dimsBackground;

    public void Init(TutorialController controller, string[] pages, bool dimsBackground)
    {
        _controller = controller;
        _pages = pages;
        _dimsBackground = dimsBackground;
        _pageIndex = 0;
        Text.text = pages[0];
        Button.OnClick += Continue;
    }

    public void SetPortrait(Texture2D portrait)
    {
        Portrait.material.mainTexture = portrait;
    }

    public void ToggleButton(bool isVisible)
    {
        Button.gameObject.SetActive(isVisible);
    }

    public void Continue()
    {
        if (_pageIndex == _pages.Length - 1)
        {
            Close();
            return;
        }

        _pageIndex++;
        Text.text = _pages[_pageIndex];
        if (OnContinue != null)
        {
            OnContinue(_pageIndex);
        }
        _controller.PromptContinued(_pageIndex);
    }

    private void Close()
    {
        Destroy(gameObject);
        if (_dimsBackground)
        {
            TutorialController.ToggleTutorialDim(false, null, false);
        }
        if (OnClose != null)
        {
            OnClose();
        }
        _controller.PromptClosed();
    }
}
