using System;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>The start played to the hub against a stand-in server, with the player the test sets up.</summary>
public static class GameStart
{
    /// <summary>Plays Bootstrap to Hub; editPlayer changes the seed's new player before the login;
    /// withHub: the Hub scene holds the hub, as on the example's path (else it is empty).</summary>
    public static void ToHub(StandInServer server, Action<JObject> editPlayer = null, bool withHub = false)
    {
        EngineSetup.Fresh(server);
        if (editPlayer != null)
            editPlayer(server.NewPlayer);
        EngineHost.RegisterScene("Bootstrap", EngineData.BuildBootstrap);
        if (withHub)
            EngineHost.RegisterScene("Hub", EngineData.BuildHub);
        UnityEngine.SceneManagement.SceneManager.LoadScene("Bootstrap");
        EngineSetup.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Hub");
    }
}
