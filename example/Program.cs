// The short program that plays the engine's part: it sets the engine's folders, registers what
// the scenes on the game's path hold, loads the first scene and runs frames.
using System;
using System.IO;
using Rennelor.Tools.Net;
using UnityEngine;

static class Program
{
    static int Main()
    {
        string root = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(root, "Game.sln")))
            root = Path.GetDirectoryName(root);
        string data = Path.Combine(Path.GetTempPath(), "game-example");
        EngineHost.SetFolders(Path.Combine(root, "src", "Resources"), data);

        EngineHost.RegisterScene("Bootstrap", () =>
        {
            if (UnityEngine.Object.FindObjectOfType<MainController>() == null)
            {
                var main = new GameObject("MainController");
                main.AddComponent<MainController>();
                main.AddComponent<CallbackSynchroniser>();
            }
            new GameObject("BootStrapScene").AddComponent<BootStrapScene>();
        });

        UnityEngine.SceneManagement.SceneManager.LoadScene("Bootstrap");
        while (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "Startup" && Time.time < 10f)
            EngineHost.RunFrame();
        GUIHost.Type("show_crew_ids on");
        GUIHost.Press("Execute");
        EngineHost.RunFor(1f);

        Console.WriteLine("Scene: " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + " after " + Time.time.ToString("0.0") + " s");
        return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Startup" ? 0 : 1;
    }
}
