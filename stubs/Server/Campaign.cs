// The stand-in's campaign calls: a bounty step and trashed cargo change the player's campaign in
// place and answer with the bounty or the campaign as they now stand.
using Newtonsoft.Json.Linq;

public partial class StandInServer
{
    /// <summary>Test control: the campaign that players who log in from now on start with
    /// (seed.json's "NewPlayer" Campaign); change it before the game logs in.</summary>
    public JObject NewPlayerCampaign
    {
        get
        {
            lock (this)
                return (JObject)Seed()["NewPlayer"]["Campaign"];
        }
    }

    /// <summary>One step of the hunt: the bounty takes the step as its latest (node, rolls) and
    /// keeps it; the cargo the step adds or removes changes the campaign's hold.</summary>
    [ApiRoute("POST", "/bounty/update")]
    private JToken UpdateBounty(JObject player, JToken request)
    {
        var campaign = (JObject)player["Campaign"];
        var bounty = (JObject)campaign["Bounty"];
        bounty["LatestBountyStep"] = request["StepId"];
        bounty["CurrentNodeId"] = request["NodeId"];
        bounty["RollCount"] = request["RollCount"];
        if (bounty["BountySteps"] == null || bounty["BountySteps"].Type != JTokenType.Array)
            bounty["BountySteps"] = new JArray();
        ((JArray)bounty["BountySteps"]).Add(request.DeepClone());

        JToken stepData = request["StepData"];
        if (stepData != null && stepData.Type == JTokenType.Object)
        {
            foreach (JToken item in stepData["AddCargo"] ?? new JArray())
                ((JArray)campaign["Cargo"]).Add(item.DeepClone());
            foreach (JToken item in stepData["RemoveCargo"] ?? new JArray())
                RemoveCargo(campaign, item);
        }
        return bounty;
    }

    /// <summary>Drops the given items from the hold, one held item for each; answers the campaign.</summary>
    [ApiRoute("POST", "/campaign/cargo/trash")]
    private JToken TrashCargo(JObject player, JToken request)
    {
        var campaign = (JObject)player["Campaign"];
        foreach (JToken item in request["CargoItems"] ?? new JArray())
            RemoveCargo(campaign, item);
        return campaign;
    }

    private static void RemoveCargo(JObject campaign, JToken item)
    {
        foreach (JToken held in (JArray)campaign["Cargo"])
        {
            if ((string)held["Type"] == (string)item["Type"] && (string)held["ContentId"] == (string)item["ContentId"])
            {
                held.Remove();
                return;
            }
        }
    }
}
