// The stand-in's ship upgrades: held schematics installed on a ship (or golden ones on the
// mothership) and a ship raised to its next rarity, paid in coins from the player's state at the
// content's prices (src/StreamingAssets/cms_data.json); and held items deleted. A purchase that
// the player's state does not allow is refused and changes nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

public partial class StandInServer
{
    // The ship's upgrade fields, in the order of the content's schematic types.
    private static readonly string[] SchematicTypes = { "Armour", "Engine", "Thrusters", "Weapons" };
    private static readonly string[] UpgradeFields = { "Armour", "Engine", "Thruster", "Weapon" };

    [ApiRoute("POST", "/ships/{id}/upgrade")]
    private JToken UpgradeShip(JObject player, JToken request, string id)
    {
        JObject ship = PlayerShip(player, id);
        Install(player, ship, request["Schematics"], "SchematicList");
        return new JObject { { "UserProfileResponse", player["Profile"].DeepClone() }, { "ShipResponse", ship.DeepClone() }, { "UserInventoryResponse", player["Inventory"].DeepClone() }, { "QuestsUpdate", null } };
    }

    [ApiRoute("POST", "/mothership/upgrade")]
    private JToken UpgradeMothership(JObject player, JToken request)
    {
        var ship = (JObject)player["Mothership"];
        Install(player, ship, request["GoldenSchematics"], "SchematicGoldenList");
        return new JObject { { "UserProfileResponse", player["Profile"].DeepClone() }, { "MothershipResponse", ship.DeepClone() }, { "UserInventoryResponse", player["Inventory"].DeepClone() }, { "QuestsUpdate", null } };
    }

    [ApiRoute("POST", "/ships/{id}/ability")]
    private JToken UpgradeShipAbility(JObject player, JToken request, string id)
    {
        JObject ship = PlayerShip(player, id);
        RaiseRarity(player, ship, (int)request["RarityLevel"]);
        return new JObject { { "UserProfileResponse", player["Profile"].DeepClone() }, { "ShipResponse", ship.DeepClone() }, { "QuestsUpdate", null } };
    }

    [ApiRoute("POST", "/mothership/ability")]
    private JToken UpgradeMothershipAbility(JObject player, JToken request)
    {
        var ship = (JObject)player["Mothership"];
        RaiseRarity(player, ship, (int)request["RarityLevel"]);
        return new JObject { { "UserProfileResponse", player["Profile"].DeepClone() }, { "MothershipResponse", ship.DeepClone() }, { "QuestsUpdate", null } };
    }

    /// <summary>Deletes one held item for each id asked; answers the ids deleted, by kind.</summary>
    [ApiRoute("POST", "/inventory/delete")]
    private JToken DeleteItems(JObject player, JToken request)
    {
        var answer = new JObject();
        foreach (string[] kind in new[] { new[] { "EvoItems", "ItemsEvoList" }, new[] { "XpItems", "ItemsXpList" }, new[] { "Schematics", "SchematicList" }, new[] { "GoldenSchematics", "SchematicGoldenList" } })
        {
            var deleted = new JArray();
            foreach (string id in request[kind[0]] ?? new JArray())
            {
                JToken held = player["Inventory"][kind[1]].FirstOrDefault(item => (string)item == id);
                if (held != null)
                {
                    held.Remove();
                    deleted.Add(id);
                }
            }
            answer[kind[0] + "Deleted"] = deleted;
        }
        return answer;
    }

    /// <summary>Each schematic goes to its type's field at its rarity, which must be a step of the
    /// ship's pathway and empty; it costs that step's schematic price.</summary>
    private void Install(JObject player, JObject ship, JToken schematicIds, string heldList)
    {
        JObject content = ContentData();
        JObject shipDefinition = Definition(content, "player_ships", (string)ship["ContentId"]);
        var held = ((JArray)player["Inventory"][heldList]).Select(item => (string)item).ToList();
        var installs = new List<(string Rarity, string Field, string Id)>();
        int price = 0;
        foreach (string id in schematicIds ?? new JArray())
        {
            if (!held.Remove(id))
                throw new Refused("Schematic " + id + " is not held");
            JObject schematic = Definition(content, "ship_schematics", id);
            string rarity = (string)Definition(content, "rarity", ((string)schematic["rarity"]).Split('.')[1])["number_of_stars"];
            int step = shipDefinition["rarity_upgrade_pathway"].ToList().FindIndex(item => (string)item["upgrade_entry"]["rarity_level"] == rarity);
            string field = UpgradeFields[Array.IndexOf(SchematicTypes, (string)schematic["schematic_type"])];
            if (step < 0 || !string.IsNullOrEmpty((string)ship["Upgrades"][rarity]?[field]) || installs.Any(install => install.Rarity == rarity && install.Field == field))
                throw new Refused("Schematic " + id + " does not fit the ship");
            installs.Add((rarity, field, id));
            price += (int)shipDefinition["schematic_upgrade_costs"][step]["soft_currency_cost"];
        }
        Pay(player, price);

        player["Inventory"][heldList] = new JArray(held);
        foreach (var install in installs)
        {
            if (ship["Upgrades"][install.Rarity] == null)
                ship["Upgrades"][install.Rarity] = new JObject { { "Armour", null }, { "Engine", null }, { "Thruster", null }, { "Weapon", null } };
            ship["Upgrades"][install.Rarity][install.Field] = install.Id;
        }
    }

    /// <summary>The ship goes to the next rarity of its pathway once its four schematics of that
    /// rarity are installed, for the step's price.</summary>
    private void RaiseRarity(JObject player, JObject ship, int rarity)
    {
        JObject shipDefinition = Definition(ContentData(), "player_ships", (string)ship["ContentId"]);
        JToken step = shipDefinition["rarity_upgrade_pathway"].FirstOrDefault(item => (int)item["upgrade_entry"]["rarity_level"] == rarity);
        JToken installed = ship["Upgrades"][rarity.ToString()];
        if (rarity != (int)ship["RarityUpgradeLevel"] + 1 || step == null || installed == null || UpgradeFields.Any(field => string.IsNullOrEmpty((string)installed[field])))
            throw new Refused("The ship can't go to rarity " + rarity);
        Pay(player, (int)step["upgrade_entry"]["soft_currency_cost"]);
        ship["RarityUpgradeLevel"] = rarity;
    }

    private static void Pay(JObject player, int price)
    {
        if ((int)player["Profile"]["SoftCurrency"] < price)
            throw new Refused("Not enough coins");
        player["Profile"]["SoftCurrency"] = (int)player["Profile"]["SoftCurrency"] - price;
    }

    private static JObject PlayerShip(JObject player, string id)
    {
        var ship = (JObject)player["Ships"].FirstOrDefault(item => (string)item["InstanceId"] == id);
        if (ship == null)
            throw new Refused("No ship " + id);
        return ship;
    }

    private JObject ContentData()
    {
        return JObject.Parse(File.ReadAllText(Path.Combine(_root, "src", "StreamingAssets", "cms_data.json")));
    }

    private static JObject Definition(JObject content, string group, string id)
    {
        return (JObject)content[group].First(item => (string)item["id"] == id);
    }
}
