// The engine's data for the hub: the Hub scene and the prefabs that its parts instantiate. The
// game's components read their fields as the engine deserialized them, before Awake, so each part
// is made inactive, given its fields and then activated.
using System.Reflection;
using TMPro;
using UnityEngine;

public static partial class EngineData
{
    /// <summary>A gift line item (an asset): its text, icon, currency sprite and five rarity stars.</summary>
    public static MessageItem BuildMessageItem()
    {
        var root = new GameObject("MessageItem");
        root.SetActive(false);
        var item = root.AddComponent<MessageItem>();
        Field(item, "_typeText", Child(root, "TypeText").AddComponent<TextMeshPro>());
        var icon = Child(root, "Icon").AddComponent<MeshRenderer>();
        icon.material = new Material(Shader.Find("Unlit/Texture"));
        Field(item, "_icon", icon);
        Field(item, "_sprite", Child(root, "Currency").AddComponent<tk2dSprite>());
        var stars = new tk2dSprite[5];
        for (int i = 0; i < stars.Length; i++)
        {
            stars[i] = Child(root, "Star" + i).AddComponent<tk2dSprite>();
            stars[i].SetSprite("star_empty");
        }
        Field(item, "_stars", stars);
        root.SetActive(true);
        EngineHost.RegisterPrefab("Hub/MessageItem", root);
        return item;
    }

    // Sets a serialized field, as the engine does when it loads a scene or prefab.
    private static void Field(object component, string name, object value)
    {
        component.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(component, value);
    }
}
