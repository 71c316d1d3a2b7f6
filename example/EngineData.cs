// The engine's data for the game's path: what the scenes hold and the prefabs that the game loads
// with Resources.Load (the engine's assets, which are not part of the game's code).
using Popups;
using Rennelor.Tools.Net;
using TMPro;
using UnityEngine;

public static partial class EngineData
{
    /// <summary>
    /// Every Resources path the game loads is registered here, ahead of any scene. It ends with the
    /// crew select and hub registrations, so those run last.
    /// </summary>
    public static void RegisterPrefabs()
    {
        var spinner = new GameObject("Spinner");
        var graphic = Child(spinner, "Graphic");
        // The spinner's graphic starts hidden while the spinner itself is active.
        graphic.SetActive(false);
        spinner.AddComponent<Spinner>().Graphic = graphic;
        EngineHost.RegisterPrefab("Spinner/Spinner", spinner);

        var connectionMessage = new GameObject("ConnectionMessageText");
        connectionMessage.AddComponent<TextMeshPro>();
        EngineHost.RegisterPrefab("ConnectionMessageText", connectionMessage);

        // The two prompts are both plain Prompt objects. They differ only in whether a cancel
        // button is built.
        EngineHost.RegisterPrefab("Popups/Prompt", Prompt<Prompt>("Prompt", false).gameObject);
        EngineHost.RegisterPrefab("Popups/PromptCancel", Prompt<Prompt>("PromptCancel", true).gameObject);
        var payment = Prompt<PromptPayment>("PromptPayment", true);
        payment.TitleText = Child(payment.gameObject, "Title").AddComponent<TextMeshPro>();
        payment.PriceText = Child(payment.gameObject, "Price").AddComponent<TextMeshPro>();
        EngineHost.RegisterPrefab("Popups/PromptPayment", payment.gameObject);

        // The grey-out prefab is an empty object.
        EngineHost.RegisterPrefab("Popups/GreyOut", new GameObject("GreyOut"));
        var rate = new GameObject("PromptRateThisApp");
        rate.AddComponent<PromptRate>();
        EngineHost.RegisterPrefab("Popups/PromptRateThisApp", rate);
        RegisterCrewSelectPrefabs();
        RegisterHubPrefabs();
    }

    /// <summary>The Bootstrap scene: the persistent objects (made once) and BootStrapScene.</summary>
    public static void BuildBootstrap()
    {
        // The MainController group is made only when none exists. BootStrapScene is made on every
        // build.
        if (Object.FindObjectOfType<MainController>() == null)
        {
            var main = new GameObject("MainController");
            main.AddComponent<CallbackSynchroniser>();
            main.AddComponent<com.adjust.sdk.Adjust>();
            main.AddComponent<MainController>();
        }
        new GameObject("BootStrapScene").AddComponent<BootStrapScene>();
    }

    /// <summary>
    /// The prompt is built active. It always gets a message and a confirm button with its label,
    /// and only withCancel adds a cancel button and label, otherwise CancelButton and CancelLabel
    /// stay unset.
    /// </summary>
    private static T Prompt<T>(string name, bool withCancel) where T : Prompt
    {
        var prompt = new GameObject(name).AddComponent<T>();
        prompt.MessageText = Child(prompt.gameObject, "Message").AddComponent<TextMeshPro>();
        prompt.ConfirmButton = Child(prompt.gameObject, "ConfirmButton").AddComponent<tk2dUIItem>();
        prompt.ConfirmLabel = Child(prompt.ConfirmButton.gameObject, "Label").AddComponent<TextMeshPro>();
        if (withCancel)
        {
            prompt.CancelButton = Child(prompt.gameObject, "CancelButton").AddComponent<tk2dUIItem>();
            prompt.CancelLabel = Child(prompt.CancelButton.gameObject, "Label").AddComponent<TextMeshPro>();
        }
        return prompt;
    }

    private static GameObject Child(GameObject parent, string name)
    {
        var child = new GameObject(name);
        // The new child is active, but it stays inactive in the hierarchy while its parent is
        // inactive, which is what Inactive relies on.
        child.transform.SetParent(parent.transform);
        return child;
    }
}
