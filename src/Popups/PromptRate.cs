using UnityEngine;

namespace Popups
{
    /// <summary>
    /// The rate-this-app prompt; PopupController shows and hides it.
    /// </summary>
    public class PromptRate : MonoBehaviour
    {
    }
}
