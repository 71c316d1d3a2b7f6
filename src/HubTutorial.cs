using UnityEngine;

/// <summary>
/// The hub's step of a first-run tutorial: a prompt tells the player where to go next, and only
/// the hub button it leads to takes clicks.
/// </summary>
public abstract class HubTutorial : MonoBehaviour
{
    protected abstract string PromptKey { get; }

    protected abstract GameObject GetButton(HubScene hub);

    private void Start()
    {
        HubScene hub = GetComponent<HubScene>();
        GameObject button = GetButton(hub);
        foreach (tk2dUIItem item in hub.GetComponentsInChildren<tk2dUIItem>())
        {
            item.enabled = item.gameObject == button;
        }

        MainController.Instance.PopupController.ShowPrompt(LocalisedStrings.FindStringForKey(PromptKey));
    }
}
