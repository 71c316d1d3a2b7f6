/*
 * Open stores which kind to show and rebuilds the list, where each entry is wired to Delete.
 * Delete asks the server to remove one schematic, and its reply drives the inventory update, the
 * rebuild and OnSchematicDeleted.
 */
using System;
using System.Collections.Generic;
using BountyStars.Api.State.Inventory.Requests;
using BountyStars.Api.State.Inventory.Responses;
using TMPro;
using UnityEngine;

/// <summary>
/// The schematics the user holds, of one kind (golden for the mothership, plain for ships): one
/// entry each, named, whose tap deletes that schematic through the server.
/// </summary>
public class SchematicInventory : MonoBehaviour
{
    [SerializeField]
    private tk2dUIItem _entryPrefab;

    [SerializeField]
    private Transform _entries;

    [SerializeField]
    private tk2dUIItem _closeButton;

    private bool _isGolden;

    public event Action OnSchematicDeleted;

    private void Awake()
    {
        // Subscribed once here, so reopening the panel does not stack close handlers.
        _closeButton.OnClick += Close;
    }

    public void Open(bool isGolden)
    {
        // Set before the rebuild, since the entry filter and Delete both read it.
        _isGolden = isGolden;
        gameObject.SetActive(true);
        ShowEntries();
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    private void ShowEntries()
    {
        // Destroy takes effect at the end of the frame, so clearing children while enumerating
        // them does not disturb the loop.
        foreach (Transform entry in _entries)
        {
            Destroy(entry.gameObject);
        }

        foreach (CMS.ShipSchematic schematic in User.Instance.Inventory.ShipSchematics)
        {
            if (schematic.IsGolden != _isGolden)
            {
                continue;
            }

            // A per-iteration copy gives each click handler its own schematic.
            CMS.ShipSchematic entrySchematic = schematic;
            tk2dUIItem entry = Instantiate(_entryPrefab);
            entry.transform.SetParent(_entries);
            entry.GetComponentInChildren<TextMeshPro>().text = schematic.Name;
            entry.OnClick += () => Delete(entrySchematic);
        }
    }

    /// <summary>
    /// The user's inventory loses one of each schematic the server deleted.
    /// </summary>
    private void Delete(CMS.ShipSchematic schematic)
    {
        // Only the list matching this panel's kind gets the id, so a golden panel sends one
        // GoldenSchematics entry and three empty lists.
        var request = new InventoryDeletionRequest
        {
            EvoItems = new List<string>(),
            XpItems = new List<string>(),
            Schematics = new List<string>(),
            GoldenSchematics = new List<string>()
        };
        (_isGolden ? request.GoldenSchematics : request.Schematics).Add(schematic.Id);

        MainController.Instance.GameAPI.DeleteInventoryItems(request, (InventoryDeletionResponse response) =>
        {
            CMS.CMSData cmsData = MainController.Instance.CMSData;
            foreach (string id in response.SchematicsDeleted)
            {
                User.Instance.Inventory.ShipSchematics.Remove(cmsData.ShipSchematicData[id]);
            }
            foreach (string id in response.GoldenSchematicsDeleted)
            {
                User.Instance.Inventory.ShipSchematics.Remove(cmsData.ShipSchematicData[id]);
            }

            // The list is rebuilt after the inventory changes and listeners are told last, so both
            // see the removal.
            ShowEntries();
            if (OnSchematicDeleted != null)
            {
                OnSchematicDeleted();
            }
        });
    }
}
