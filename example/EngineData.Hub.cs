// The engine's data for the hub: the Hub scene and the prefabs that its parts instantiate. The
// game's components read their fields as the engine deserialized them, before Awake, so each part
// is made inactive, given its fields and then activated.
using System.Linq;
using System.Reflection;
using Popups;
using TMPro;
using UnityEngine;

public static partial class EngineData
{
    // The hub's buttons, named as HubScene resolves them, in its ButtonIndex order.
    private static readonly string[] HubButtons = { "Campaign", "RecruitCrew", "News", "CrewQuarters", "Hangar", "Store", "Leaderboards", "CaptainsLog", "StarterPack", "Gifts" };

    /// <summary>The prefabs the hub loads with Resources.Load.</summary>
    private static void RegisterHubPrefabs()
    {
        // This popup is registered under Popups/PromptRateThisApp. RegisterPrefabs registers a
        // bare PromptRate under the same key just before it calls this method.
        var rate = Inactive("PromptRateThisApp");
        var prompt = rate.AddComponent<PromptRate>();
        prompt.ReasonText = Child(rate, "Reason").AddComponent<TextMeshPro>();
        prompt.ConfirmButton = Button(rate, "ConfirmButton");
        prompt.CancelButton = Button(rate, "CancelButton");
        prompt.NeverButton = Button(rate, "NeverButton");
        prompt.CloseButton = Button(rate, "CloseButton");
        EngineHost.RegisterPrefab("Popups/PromptRateThisApp", Active(rate));

        // The daily rewards popup is registered at the top-level path DailyRewardsPopup, not under
        // Popups/.
        var daily = Inactive("DailyRewardsPopup");
        var popup = daily.AddComponent<DailyRewardsPopup>();
        Field(popup, "_text", Child(daily, "Text").AddComponent<TextMeshPro>());
        Field(popup, "_closeButton", Button(daily, "CloseButton"));
        EngineHost.RegisterPrefab("DailyRewardsPopup", Active(daily));
    }

    /// <summary>The Hub scene: the top bar, the hub with its buttons, badges and panels, and the
    /// music and interface sounds (kept across scenes, made once).</summary>
    public static void BuildHub()
    {
        // The music object survives scene loads, so this check makes it only on the first
        // BuildHub. Each later build of the hub reuses the existing one.
        if (Object.FindObjectOfType<MusicPlayer>() == null)
        {
            var music = Inactive("MusicPlayer");
            // One track is given. GlobalAudio shares the same object, so it persists along with
            // the music.
            Field(music.AddComponent<MusicPlayer>(), "_tracks", new[] { new AudioClip { name = "menu_music" } });
            var sounds = music.AddComponent<GlobalAudio>();
            sounds.Click = new AudioClip { name = "click" };
            sounds.Confirm = new AudioClip { name = "confirm" };
            Object.DontDestroyOnLoad(Active(music));
        }

        // The top bar is its own root object, not a child of the hub.
        var bar = Inactive("TopBar");
        var topBar = bar.AddComponent<TopBar>();
        topBar.BackButton = Button(bar, "BackButton");
        Field(topBar, "_coinsLabel", Child(bar, "Coins").AddComponent<TextMeshPro>());
        Field(topBar, "_solarsLabel", Child(bar, "Solars").AddComponent<TextMeshPro>());
        Active(bar);

        var hub = Inactive("Hub");
        hub.AddComponent<Animator>();
        var scene = hub.AddComponent<HubScene>();
        // The buttons are made in HubButtons order, so index i of _buttons and of _buttonLabels
        // belong to the same button.
        var buttons = HubButtons.Select(name => Button(hub, name)).ToArray();
        // Background holds only a sprite, added after Button made the Label. This keeps Label the
        // first TextMeshPro under each button.
        foreach (var button in buttons)
            Child(button.gameObject, "Background").AddComponent<tk2dSprite>();
        Field(scene, "_buttons", buttons);
        // Inactive children are included. Index 0 is the Label that Button created, and it throws
        // if a button has no text.
        Field(scene, "_buttonLabels", buttons.Select(b => b.GetComponentsInChildren<TextMeshPro>(true)[0]).ToArray());
        // ButtonOf maps a name to its button through its index in HubButtons, for example "News"
        // gives index 2 and so buttons[2]. A name not in the array gives -1, and indexing then
        // throws.
        GameObject ButtonOf(string name) => buttons[System.Array.IndexOf(HubButtons, name)].gameObject;

        Field(scene, "_giftBoxPanel", Child(hub, "GiftBoxPanel").AddComponent<GiftBoxPanel>());
        var events = Child(hub, "MetagameEventSelectPanel").AddComponent<MetagameEventSelectPanel>();
        // The event button prefab is its own root, registered as Hub/EventButton. The panel
        // receives the tk2dUIItem of that same registered object.
        var eventButton = Inactive("EventButton");
        Child(eventButton, "Label").AddComponent<TextMeshPro>();
        eventButton.AddComponent<tk2dUIItem>();
        EngineHost.RegisterPrefab("Hub/EventButton", Active(eventButton));
        Field(events, "_eventButtonPrefab", eventButton.GetComponent<tk2dUIItem>());
        Field(scene, "_metagameEventSelectPanel", events);

        var feed = Child(hub, "NewsFeed");
        var news = feed.AddComponent<NewsFeedController>();
        Field(news, "_text", Child(feed, "Text").AddComponent<TextMeshPro>());
        Field(news, "_closeButton", Button(feed, "CloseButton"));
        // The new badge sits on the News button but is handed to the news feed, and it starts
        // hidden.
        var newBadge = Child(ButtonOf("News"), "NewBadge");
        newBadge.SetActive(false);
        Field(news, "_newBadge", newBadge);
        Field(scene, "_newsFeed", news);

        Field(scene, "_ambientClip", new AudioClip { name = "hub_ambience" });
        Field(scene, "_uiSlideInClip", new AudioClip { name = "ui_slide_in" });
        // Each prompt call builds and registers a fresh prefab. Each gift box prompt also builds
        // and registers a MessageItem, so Hub/MessageItem is registered twice per BuildHub.
        Field(scene, "PromptLeaderboardsLockedPrefab", LeaderboardsPrompt("PromptLeaderboardsLocked", "leaderboards_locked"));
        Field(scene, "PromptLeaderboardsUnlockedPrefab", LeaderboardsPrompt("PromptLeaderboardsUnlocked", "leaderboards_unlocked"));
        Field(scene, "PromptGiftBoxSeasonEndPrefab", GiftBoxPrompt("PromptGiftBoxSeasonEnd"));
        Field(scene, "PromptGiftBoxPromotionPrefab", GiftBoxPrompt("PromptGiftBoxPromotion"));

        Field(scene, "_iconLeague", Child(ButtonOf("Leaderboards"), "LeagueIcon").AddComponent<tk2dSprite>());
        // No component is added here. This finds the Background sprite that was put on every
        // button above, by its name.
        Field(scene, "_buttonLeagueBG", ButtonOf("Leaderboards").transform.FindChild("Background").GetComponent<tk2dSprite>());
        Field(scene, "BadgeLog", Child(ButtonOf("CaptainsLog"), "Badge").AddComponent<tk2dSprite>());
        Field(scene, "BadgeUpgradeShip", Child(ButtonOf("Hangar"), "Badge").AddComponent<tk2dSprite>());
        // The crew quarters badge has a Count label under it for the number of training items.
        var trainCrew = Child(ButtonOf("CrewQuarters"), "Badge");
        Field(scene, "BadgeTrainCrew", trainCrew.AddComponent<tk2dSprite>());
        Field(scene, "LabelTrainCrewItems", Child(trainCrew, "Count").AddComponent<TextMeshPro>());
        Field(scene, "BadgeGacha", Child(ButtonOf("RecruitCrew"), "Badge").AddComponent<tk2dSprite>());

        // The starter pack panel's component is added while the panel is inactive.
        var starterPackPanel = Child(hub, "StarterPackPanel");
        starterPackPanel.SetActive(false);
        Field(scene, "_starterPackPanel", starterPackPanel.AddComponent<StarterPackPanel>());
        Field(scene, "_starterPackIcon", Child(ButtonOf("StarterPack"), "Icon").AddComponent<AsyncTexture>());
        Field(scene, "_starterPackCover", Child(ButtonOf("StarterPack"), "Cover"));
        // The hub root is activated last, so HubScene and its parts wake only after all their
        // fields are set.
        Active(hub);
    }

    /// <summary>Stand-in only: the hub's button labels, in order, for the example to show.</summary>
    public static string[] HubLabels()
    {
        var hub = Object.FindObjectOfType<HubScene>();
        // Each button is found by its name directly under the hub, and its first active
        // TextMeshPro is read, which is its Label. The result is in HubButtons order. With no
        // HubScene loaded, hub is null and this throws.
        return HubButtons.Select(name => hub.transform.FindChild(name).GetComponentInChildren<TextMeshPro>().text).ToArray();
    }

    /// <summary>A gift line item (an asset): its text, icon, currency sprite and five rarity stars.</summary>
    public static MessageItem BuildMessageItem()
    {
        var root = Inactive("MessageItem");
        var item = root.AddComponent<MessageItem>();
        Field(item, "_typeText", Child(root, "TypeText").AddComponent<TextMeshPro>());
        var icon = Child(root, "Icon").AddComponent<MeshRenderer>();
        // The icon gets an Unlit/Texture material, not the Standard one that Renderer gives.
        icon.material = new Material(Shader.Find("Unlit/Texture"));
        Field(item, "_icon", icon);
        Field(item, "_sprite", Child(root, "Currency").AddComponent<tk2dSprite>());
        var stars = new tk2dSprite[5];
        for (int i = 0; i < stars.Length; i++)
        {
            stars[i] = Child(root, "Star" + i).AddComponent<tk2dSprite>();
            // All five stars start on the empty star sprite.
            stars[i].SetSprite("star_empty");
        }
        Field(item, "_stars", stars);
        EngineHost.RegisterPrefab("Hub/MessageItem", Active(root));
        return item;
    }

    private static PromptLeaderboardsLocked LeaderboardsPrompt(string name, string textKey)
    {
        // The locked and unlocked prompts are both PromptLeaderboardsLocked with no cancel button.
        // They differ only in object name and TextKey.
        var prompt = Prompt<PromptLeaderboardsLocked>(name, false);
        prompt.TextKey = textKey;
        EngineHost.RegisterPrefab("Hub/" + name, prompt.gameObject);
        return prompt;
    }

    private static PromptGiftBox GiftBoxPrompt(string name)
    {
        var prompt = Prompt<PromptGiftBox>(name, false);
        // Each gift box prompt gets a MessageItem prefab of its own, and its items go under its
        // Items child.
        prompt.ItemPrefab = BuildMessageItem();
        prompt.ItemRow = Child(prompt.gameObject, "Items").transform;
        EngineHost.RegisterPrefab("Hub/" + name, prompt.gameObject);
        return prompt;
    }

    // A button with a text label.
    private static tk2dUIItem Button(GameObject parent, string name)
    {
        var button = Child(parent, name);
        // The Label is added before the tk2dUIItem. Callers that take a button's first TextMeshPro
        // rely on this.
        Child(button, "Label").AddComponent<TextMeshPro>();
        return button.AddComponent<tk2dUIItem>();
    }

    private static GameObject Inactive(string name)
    {
        var go = new GameObject(name);
        // Components added while the object is inactive do not wake until Active is called.
        go.SetActive(false);
        return go;
    }

    private static GameObject Active(GameObject go)
    {
        // The same object is returned so the call can be nested in RegisterPrefab or
        // DontDestroyOnLoad.
        go.SetActive(true);
        return go;
    }

    // Sets a serialized field, as the engine does when it loads a scene or prefab.
    private static void Field(object component, string name, object value)
    {
        // Public and non-public instance fields are both searched. A missing name makes GetField
        // return null and SetValue throw, and so does a value of the wrong type.
        component.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(component, value);
    }
}
