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

    public void Show(bool delayed, float delay)
    {
        if (_pending != null)
            StopCoroutine(_pending);
        _pending = null;

        if (delayed)
            _pending = StartCoroutine(ShowAfter(delay));
        else
            Graphic.SetActive(true);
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
