using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh engine stand-in for each test: no objects, the shipped resources, an empty data folder.</summary>
public static class EngineSetup
{
    public static readonly string Root = FindRoot();

    public static void Fresh()
    {
        Fresh(Path.Combine(Root, "src", "Resources"));
    }

    /// <summary>A fresh engine whose settings point at the given stand-in server.</summary>
    public static void Fresh(StandInServer server)
    {
        string resources = Path.Combine(Path.GetTempPath(), "game-tests-resources-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(resources);
        foreach (string file in Directory.GetFiles(Path.Combine(Root, "src", "Resources")))
            File.WriteAllText(Path.Combine(resources, Path.GetFileName(file)), File.ReadAllText(file).Replace("127.0.0.1:5080", "127.0.0.1:" + server.Port));
        Fresh(resources);
        EngineHost.StreamingAssetsFolder = Path.Combine(Root, "src", "StreamingAssets");
    }

    private static void Fresh(string resources)
    {
        EngineHost.Reset();
        // Each test is a new launch of the game. An earlier test may have ended with a content load
        // or a download under way; its coroutines are gone with the objects, so the static marks
        // they would have cleared are cleared here, as a new launch starts without them.
        typeof(Rennelor.Tools.Obsatia.ObsatiaCMS).GetField("requestInProgress", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        ((System.Collections.IDictionary)typeof(Rennelor.DownloadManager).GetField("_assetsCurrentlyLoading", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
        string data = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        EngineHost.SetFolders(resources, data);
        EngineData.RegisterPrefabs();
    }

    /// <summary>Runs frames until done (servers answer on other threads), thirty seconds at most (a loaded machine is slow).</summary>
    public static void RunUntil(Func<bool> done)
    {
        for (var end = DateTime.UtcNow.AddSeconds(30); !done() && DateTime.UtcNow < end;)
        {
            EngineHost.RunFrame();
            System.Threading.Thread.Sleep(5);
        }
        Assert.True(done());
    }

    private static string FindRoot()
    {
        string dir = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(dir, "Game.sln")))
            dir = Path.GetDirectoryName(dir);
        return dir;
    }
}
