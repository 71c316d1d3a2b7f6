using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh engine stand-in for each test: no objects, the shipped resources, an empty data folder.</summary>
public static class EngineSetup
{
    public static readonly string Root = FindRoot();

    public static void Fresh()
    {
        EngineHost.Reset();
        string data = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        EngineHost.SetFolders(Path.Combine(Root, "src", "Resources"), data);
    }

    /// <summary>Runs frames until done (servers answer on other threads), ten seconds at most.</summary>
    public static void RunUntil(Func<bool> done)
    {
        for (var end = DateTime.UtcNow.AddSeconds(10); !done() && DateTime.UtcNow < end;)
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
