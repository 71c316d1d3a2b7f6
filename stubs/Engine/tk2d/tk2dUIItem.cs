// Stand-in for 2D Toolkit's tk2dUIItem (a clickable UI item): a test or the host clicks it.
using System;
using UnityEngine;

public class tk2dUIItem : MonoBehaviour
{
    public event Action OnClick;
    public event Action<tk2dUIItem> OnClickUIItem;

    /// <summary>Stand-in only: a click, as a touch on an enabled item gives (a touch needs the item's
    /// collider, if it has one, to be enabled).</summary>
    public void Click()
    {
        var collider = GetComponent<Collider>();
        if (!isActiveAndEnabled || (collider != null && !collider.enabled))
            return;
        if (OnClick != null)
            OnClick();
        if (OnClickUIItem != null)
            OnClickUIItem(this);
    }
}
