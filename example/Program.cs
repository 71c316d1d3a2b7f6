// The short program that plays the engine's part: it starts the stand-in server, sets the engine's
// folders, registers what the scenes on the game's path hold, loads the first scene and runs frames.
using System;
using System.IO;
using UnityEngine;

static class Program
{
    static int Main()
    {
        string root = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(root, "Game.sln")))
            root = Path.GetDirectoryName(root);

        using (new StandInServer(5080, root))
        {
            EngineHost.SetFolders(Path.Combine(root, "src", "Resources"), Path.Combine(Path.GetTempPath(), "game-example"));
            EngineData.RegisterPrefabs();
            EngineHost.RegisterScene("Bootstrap", EngineData.BuildBootstrap);
            EngineHost.RegisterScene("Hub", EngineData.BuildHub);
            EngineHost.RegisterScene("BountySelect", EngineData.BuildBountySelect);
            // This device's player has recruited and bought a ship already (those screens are not in
            // the build), so the hub's tutorial leads on to the campaign.
            PlayerPrefs.SetInt("tutorial_completed_free_gacha", 1);
            PlayerPrefs.SetInt("tutorial_completed_ship_shopping", 1);

            UnityEngine.SceneManagement.SceneManager.LoadScene("Bootstrap");
            while (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "Hub" && Time.time < 30f)
            {
                EngineHost.RunFrame();
                System.Threading.Thread.Sleep(1);
            }
            GUIHost.Type("show_crew_ids on");
            GUIHost.Press("Execute");
            EngineHost.RunFor(1f);
            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Hub")
            {
                Console.WriteLine("Hub labels: " + string.Join(" | ", EngineData.HubLabels()).Replace("\n", " "));
                UnityEngine.Object.FindObjectOfType<HubScene>().transform.FindChild("Campaign").GetComponent<tk2dUIItem>().Click();
                EngineHost.RunFor(1f);
            }
            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "BountySelect")
            {
                Console.WriteLine("Bounty select: " + string.Join(" | ", EngineData.PickFirstBounty()).Replace("\n", " "));
                EngineHost.RunFor(1f);
            }
        }

        Console.WriteLine("Scene: " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + " after " + Time.time.ToString("0.0") + " s");
        return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "BountySelect" ? 0 : 1;
    }
}
