using System.Collections.Generic;
using BountyStars.Api.State.Inventory.Responses;

/// <summary>
/// The items the user holds, as content definitions, one entry per item held.
/// </summary>
public class UserInventory
{
    public List<CMS.EvolutionItem> EvolutionItems { get; private set; }

    public List<CMS.XpItem> XpItems { get; private set; }

    /// <summary>
    /// Ship and golden (mothership) schematics together.
    /// </summary>
    public List<CMS.ShipSchematic> ShipSchematics { get; private set; }

    public UserInventory()
    {
        EvolutionItems = new List<CMS.EvolutionItem>();
        XpItems = new List<CMS.XpItem>();
        ShipSchematics = new List<CMS.ShipSchematic>();
    }

    /// <summary>
    /// Replaces the items with the server's lists of content ids; one id listed twice is two items.
    /// </summary>
    public void ParseResponse(UserInventoryResponse response)
    {
        CMS.CMSData cmsData = MainController.Instance.CMSData;
        EvolutionItems = response.ItemsEvoList.ConvertAll(id => cmsData.EvolutionItemData[id]);
        XpItems = response.ItemsXpList.ConvertAll(id => cmsData.XpItemData[id]);
        ShipSchematics = response.SchematicList.ConvertAll(id => cmsData.ShipSchematicData[id]);
        ShipSchematics.AddRange(response.SchematicGoldenList.ConvertAll(id => cmsData.ShipSchematicData[id]));
    }
}
