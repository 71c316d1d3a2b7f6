using UnityEngine;

/// <summary>
/// The hub's gift box, shown while gifts wait to be opened.
/// </summary>
public class GiftBoxPanel : MonoBehaviour
{
    public void Show(bool show)
    {
        gameObject.SetActive(show);
    }
}
