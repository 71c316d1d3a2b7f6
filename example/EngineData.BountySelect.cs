// The engine's data for the bounty select screen: the BountySelect scene with its panel holder and
// portrait generator, and the panel and portrait prefabs that the holder and the panels instantiate.
using System.Linq;
using BountySelect;
using TMPro;
using UI;
using UnityEngine;

public static partial class EngineData
{
    /// <summary>The BountySelect scene: the scene controller, its panel holder (titles, supplies,
    /// sector info, the Go button and the row the panels go in) and a portrait generator.</summary>
    public static void BuildBountySelect()
    {
        var generator = Inactive("PortraitGenerator");
        var camera = Child(generator, "Camera").AddComponent<Camera>();
        camera.targetTexture = new RenderTexture(256, 256, 24);
        Field(generator.AddComponent<PortraitGenerator>(), "renderTextureCamera", camera);
        Active(generator);

        var root = Inactive("BountySelect");
        var scene = root.AddComponent<BountySelectScene>();
        var holderObject = Child(root, "PanelHolder");
        var holder = holderObject.AddComponent<BountySelectPanelHolder>();
        Field(holder, "Title", SelectText(holderObject, "Title"));
        var systemBox = Child(holderObject, "SystemBox");
        systemBox.transform.position = new Vector3(-8f, 10f, 0f);
        Field(holder, "SystemBox", systemBox);
        Field(holder, "SystemName", SelectText(systemBox, "SystemName"));
        var claimedBox = Child(holderObject, "BountiesClaimedBox");
        Field(holder, "BountiesClaimedBox", claimedBox);
        Field(holder, "BountiesClaimedLabel", SelectText(claimedBox, "Label"));
        Field(holder, "BountiesClaimed", SelectText(claimedBox, "Count"));
        foreach (string supply in new[] { "Supplies", "Jumps", "Credits" })
            Field(holder, supply, SelectText(holderObject, supply));
        var sectorInfo = Child(holderObject, "SectorInfoContainer");
        Field(holder, "SectorInfoContainer", sectorInfo);
        Field(holder, "SectorInfo", SelectText(sectorInfo, "SectorInfo"));
        var go = Button(holderObject, "StartButton");
        Field(holder, "StartBountyButton", go);
        Field(holder, "StartBountyButtonText", go.GetComponentsInChildren<TextMeshPro>(true)[0]);
        Field(holder, "StartButtonActiveBackground", Child(go.gameObject, "ActiveBackground"));
        Field(holder, "StartButtonInactiveBackground", Child(go.gameObject, "InactiveBackground"));
        Field(holder, "BountyPanelContainer", Child(holderObject, "Panels").transform);
        Field(holder, "BountyPanelPrefab", BountyPanel());
        Field(scene, "_panelHolder", holder);
        Active(root);
    }

    /// <summary>Stand-in only: taps the first bounty, reads what the screen shows, then taps Go.</summary>
    public static string[] PickFirstBounty()
    {
        var holder = Object.FindObjectOfType<BountySelectPanelHolder>();
        holder.Panels[0].GetComponent<tk2dUIItem>().Click();
        var shown = holder.GetComponentsInChildren<TextMeshPro>().Select(text => text.text).Where(text => !string.IsNullOrEmpty(text)).ToArray();
        holder.transform.FindChild("StartButton").GetComponent<tk2dUIItem>().Click();
        return shown;
    }

    // A bounty panel (an asset): sector, wanted title, name, crime, reward, portrait spot and the
    // plain and selected backgrounds.
    private static BountySelectPanel BountyPanel()
    {
        var portrait = Inactive("BountyPortrait");
        Field(portrait.AddComponent<BountyPortrait>(), "_portrait", Renderer(portrait));
        EngineHost.RegisterPrefab("BountySelect/BountyPortrait", Active(portrait));

        var root = Inactive("BountySelectPanel");
        var panel = root.AddComponent<BountySelectPanel>();
        foreach (string text in new[] { "Sector", "WantedTitle", "BountyName", "Crime", "RewardTitle", "Reward" })
            Field(panel, text, SelectText(root, text));
        Field(panel, "SectorBackground", Child(root, "SectorBackground").AddComponent<tk2dSprite>());
        Field(panel, "BountyPortraitContainer", Child(root, "Portrait").transform);
        Field(panel, "Background", Child(root, "Background"));
        var selected = Child(root, "SelectedBackground");
        selected.SetActive(false);
        Field(panel, "SelectedBackground", selected);
        Field(panel, "BountyPortraitPrefab", portrait.GetComponent<BountyPortrait>());
        EngineHost.RegisterPrefab("BountySelect/BountySelectPanel", Active(root));
        return panel;
    }

    private static TextMeshPro SelectText(GameObject parent, string name)
    {
        return Child(parent, name).AddComponent<TextMeshPro>();
    }
}
