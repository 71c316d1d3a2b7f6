using UnityEngine;

namespace Popups
{
    /// <summary>
    /// The prompt that shows a gift; PopupController shows and hides it.
    /// </summary>
    public class PromptGift : MonoBehaviour
    {
    }
}
