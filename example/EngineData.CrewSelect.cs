// The engine's data for the crew screens: the prefabs that the crew select screen, the tutorial
// prompts and the portrait generator load with Resources.Load.
using System.Reflection;
using CrewSelect;
using TMPro;
using UnityEngine;

public static partial class EngineData
{
    /// <summary>
    /// Registers the prefabs that the crew select screen, the tutorial prompts and the character
    /// rig load by Resources path. RegisterPrefabs calls it, and Program calls RegisterPrefabs
    /// before the first scene loads.
    /// </summary>
    private static void RegisterCrewSelectPrefabs()
    {
        // These objects are created active and their fields are set after AddComponent. A
        // component here that must see its fields when it wakes would need the Inactive, set
        // fields, then Active order that the hub's parts use.
        var prompt = new GameObject("TutorialPrompt").AddComponent<TutorialPrompt>();
        prompt.Text = Child(prompt.gameObject, "Text").AddComponent<TextMeshPro>();
        prompt.Portrait = Renderer(Child(prompt.gameObject, "Portrait"));
        prompt.Button = Child(prompt.gameObject, "Button").AddComponent<tk2dUIItem>();
        EngineHost.RegisterPrefab("Tutorial/TutorialPrompt", prompt.gameObject);

        var arrow = new GameObject("BlueArrow");
        // Only the renderer is needed for the arrow to draw, so the returned renderer is not kept.
        Renderer(arrow);
        EngineHost.RegisterPrefab("Tutorial/BlueArrow", arrow);

        EngineHost.RegisterPrefab("CrewSelect/CrewSelectSmall", CrewCard());

        var shipCard = new GameObject("ShipSelectSmall");
        shipCard.AddComponent<BoxCollider>();
        shipCard.AddComponent<tk2dSprite>();
        shipCard.AddComponent<tk2dUIItem>();
        EngineHost.RegisterPrefab("CrewSelect/ShipSelectSmall", shipCard);

        // The rig carries ProceduralCharacter on its root and an Animator with a renderer on its
        // Body child. The two animator controllers are registered as assets under paths below the
        // rig's own path, one for one-handed use and one for two-handed use.
        var rig = new GameObject("humanoid");
        rig.AddComponent<ProceduralCharacter>();
        var body = Child(rig, "Body");
        body.AddComponent<Animator>();
        Renderer(body);
        EngineHost.RegisterPrefab("CharacterRigs/humanoid", rig);
        EngineHost.RegisterAsset("CharacterRigs/humanoid/OneHanded", new RuntimeAnimatorController { name = "humanoid_one_handed" });
        EngineHost.RegisterAsset("CharacterRigs/humanoid/TwoHanded", new RuntimeAnimatorController { name = "humanoid_two_handed" });
    }

    /// <summary>
    /// Every private field of CrewSelectSmall is set through Serialize, so each name passed must
    /// match the script's field name exactly. A wrong name makes GetField return null, and SetValue
    /// then throws.
    /// </summary>
    private static GameObject CrewCard()
    {
        var card = new GameObject("CrewSelectSmall");
        card.AddComponent<BoxCollider>();
        card.AddComponent<tk2dUIItem>();
        var small = card.AddComponent<CrewSelectSmall>();
        var id = Child(card, "Id").AddComponent<TextMeshPro>();
        // The id label starts with its renderer disabled, so a new card shows no id until
        // something turns it on.
        Renderer(id.gameObject).enabled = false;
        Serialize(small, "_id", id);
        Serialize(small, "_portrait", Renderer(Child(card, "Portrait")));
        Serialize(small, "_typeSprite", Child(card, "Type").AddComponent<tk2dSprite>());
        var greyOut = Child(card, "GreyOut");
        // The grey-out and invalid-crew overlays start inactive, so a new card shows neither.
        greyOut.SetActive(false);
        Serialize(small, "_greyOutSprite", greyOut.AddComponent<tk2dSprite>());
        // The five stars are children Star0 to Star4, stored in that order.
        var stars = new MeshRenderer[5];
        for (int i = 0; i < stars.Length; i++)
            stars[i] = Renderer(Child(card, "Star" + i));
        Serialize(small, "_stars", stars);
        Serialize(small, "_levelText", Child(card, "Level").AddComponent<TextMeshPro>());
        Serialize(small, "_question", Child(card, "Question"));
        Serialize(small, "_outOfActionText", Child(card, "OutOfAction").AddComponent<TextMeshPro>());
        Serialize(small, "_border", Child(card, "Border").AddComponent<tk2dSprite>());
        var healthBar = Child(card, "HealthBar").AddComponent<SegmentedHealthBar>();
        healthBar.Segments = new MeshRenderer[4];
        // The four segments are parented under the health bar, not the card, as Segment0 to
        // Segment3.
        for (int i = 0; i < healthBar.Segments.Length; i++)
            healthBar.Segments[i] = Renderer(Child(healthBar.gameObject, "Segment" + i));
        Serialize(small, "CrewHealthBar", healthBar);
        var spinner = Child(card, "Spinner").AddComponent<Spinner>();
        spinner.Graphic = Child(spinner.gameObject, "Graphic");
        Serialize(small, "_spinner", spinner);
        Serialize(small, "_upgrade", Child(card, "Upgrade"));
        var experience = Child(card, "Experience").AddComponent<CrewSelectSmallExperience>();
        experience.Fill = Child(experience.gameObject, "Fill").transform;
        Serialize(small, "_experience", experience.gameObject);
        var invalid = Child(card, "InvalidMask");
        invalid.SetActive(false);
        Serialize(small, "_invalidCrewMask", invalid);
        // Glow is assigned directly instead of through Serialize.
        small.Glow = Renderer(Child(card, "Glow"));
        return card;
    }

    // A renderer with a material of its own, as the engine's mesh objects have.
    private static MeshRenderer Renderer(GameObject owner)
    {
        var renderer = owner.AddComponent<MeshRenderer>();
        // Each call makes a new Standard material, so no two renderers built here share one.
        renderer.material = new Material(Shader.Find("Standard"));
        return renderer;
    }

    // Sets a serialized field that the script keeps private, as the engine's loader does.
    private static void Serialize(object target, string field, object value)
    {
        // Only non-public instance fields are searched. The hub's Field helper also searches
        // public ones.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }
}
