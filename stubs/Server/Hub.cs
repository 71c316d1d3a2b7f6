// The stand-in's game API calls for the hub: the player's metagame events and claiming a message.
using Newtonsoft.Json.Linq;

public partial class StandInServer
{
    /// <summary>Test control: the seed's new player, to change before the first login.</summary>
    public JObject NewPlayer
    {
        get { return (JObject)Seed()["NewPlayer"]; }
    }
}
