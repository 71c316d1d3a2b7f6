using System.Collections.Generic;
using BountyStars.Api.State.Inventory.Responses;
using CMS;

/// <summary>
/// The items the user holds, from the server's lists of CMS ids.
/// </summary>
public class UserInventory
{
    public List<EvolutionItem> EvolutionItems { get; private set; } = new List<EvolutionItem>();

    /// <summary>
    /// Replaces what is held with the server's lists; one id listed twice is two items.
    /// </summary>
    public void ParseResponse(UserInventoryResponse response)
    {
        CMSData cmsData = MainController.Instance.CMSData;
        EvolutionItems = new List<EvolutionItem>();
        foreach (string id in response.ItemsEvoList)
        {
            EvolutionItems.Add(cmsData.EvolutionItemData[id]);
        }
    }
}
