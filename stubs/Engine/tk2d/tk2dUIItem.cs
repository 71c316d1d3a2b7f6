// Stand-in for 2D Toolkit's tk2dUIItem (a clickable UI item): a test or the host clicks it.
using System;
using UnityEngine;

public class tk2dUIItem : MonoBehaviour
{
    public event Action OnClick;
    public event Action<tk2dUIItem> OnClickUIItem;

    /// <summary>Stand-in only: a click, as a touch on an enabled item gives.</summary>
    public void Click()
    {
        if (!isActiveAndEnabled)
            return;
        if (OnClick != null)
            OnClick();
        if (OnClickUIItem != null)
            OnClickUIItem(this);
    }
}
