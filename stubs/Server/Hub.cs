// The stand-in's answers for the hub: the player's metagame events, claiming a message (its
// currencies and items go to the player) and the news page.
using System;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;

public partial class StandInServer
{
    /// <summary>Test control: when the news page last changed (its Last-Modified).</summary>
    public DateTime NewsLastModified = new DateTime(2024, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    /// <summary>Test control: the seed's new player, to change before the first login.</summary>
    public JObject NewPlayer
    {
        get { return (JObject)Seed()["NewPlayer"]; }
    }

    [ApiRoute("GET", "/events")]
    private JToken GetEvents(JObject player, JToken request)
    {
        return player["Events"] ?? new JArray();
    }

    [ApiRoute("POST", "/messages/claim")]
    private JToken ClaimMessage(JObject player, JToken request)
    {
        var messages = (JArray)player["Messages"];
        JToken message = messages.FirstOrDefault(m => (string)m["Id"] == (string)request["MessageId"]);
        if (message == null)
            return new JObject();

        message.Remove();
        foreach (string currency in new[] { "SoftCurrency", "HardCurrency" })
            player["Profile"][currency] = (int)player["Profile"][currency] + ((int?)message[currency] ?? 0);
        Give(player, message, "XpItems", "ItemsXpList");
        Give(player, message, "EvolutionItems", "ItemsEvoList");
        Give(player, message, "Schematics", "SchematicList");
        Give(player, message, "SchematicsGolden", "SchematicGoldenList");
        return new JObject();
    }

    private static void Give(JObject player, JToken message, string rewards, string inventoryList)
    {
        if (message[rewards] is JArray items)
            foreach (JToken item in items)
                ((JArray)player["Inventory"][inventoryList]).Add(item.DeepClone());
    }

    partial void HandlePages(HttpListenerContext context, ref bool handled)
    {
        if (context.Request.Url.AbsolutePath != "/news")
            return;

        handled = true;
        context.Response.Headers["Last-Modified"] = NewsLastModified.ToString("r");
        Reply(context, 200, "Bounty season is open: new hunts every day.", "text/plain");
    }
}
