using System.Collections;
using UnityEngine;

/// <summary>
/// The busy indicator. Shown with a delay, it appears only if it is still wanted when the delay
/// has passed, so quick calls don't flash it.
/// </summary>
public class Spinner : MonoBehaviour
{
    public GameObject Graphic;

    private Coroutine _pending;

    public bool IsShowing
    {
        get { return Graphic.activeSelf; }
    }

    /// <summary>
    /// isShowing true shows it once delay seconds have passed; false stops it at once.
    /// </summary>
    public void Show(bool isShowing, float delay)
    {
        if (_pending != null)
            StopCoroutine(_pending);
        _pending = null;

        if (isShowing)
            _pending = StartCoroutine(ShowAfter(delay));
        else
            Graphic.SetActive(false);
    }

    public void Hide()
    {
        if (_pending != null)
            StopCoroutine(_pending);
        _pending = null;
        Graphic.SetActive(false);
    }

    private IEnumerator ShowAfter(float delay)
    {
        yield return new WaitForSeconds(delay);
        _pending = null;
        Graphic.SetActive(true);
    }
}
