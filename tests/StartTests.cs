/*
 * Tests for the start of the game, run on the engine host. One test loads the Bootstrap scene and
 * checks that it waits about four seconds before moving to Startup while MainController survives.
 * Another checks that localised strings and Config load from the shipped resources. A third checks
 * that CallbackSynchroniser runs callbacks queued from another thread on the next frame.
 */
using System.Collections.Generic;
using System.Threading;
using Rennelor.Tools.Net;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void BootstrapWaitsFourSecondsThenLoadsStartupKeepingMainController()
    {
        using (var server = new StandInServer(0, EngineSetup.Root))
        {
            EngineSetup.Fresh(server);
            EngineHost.RegisterScene("Bootstrap", EngineData.BuildBootstrap);
            var log = new List<string>();
            Application.LogCallback onLog = (text, stack, type) => log.Add(text);
            Application.logMessageReceived += onLog;
            try
            {
                UnityEngine.SceneManagement.SceneManager.LoadScene("Bootstrap");
                var main = MainController.Instance;
                // 3.9 seconds is just under the wait, so the scene has not changed yet. Another
                // 0.2 seconds, 4.1 in total, passes it.
                EngineHost.RunFor(3.9f);
                Assert.Equal("Bootstrap", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
                Assert.Contains(log, line => line.StartsWith("BootstrapScene Start Time is: "));

                EngineHost.RunFor(0.2f);
                Assert.Equal("Startup", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
                Assert.Null(Object.FindObjectOfType<BootStrapScene>());
                Assert.Same(main, MainController.Instance);
                // This uses Unity's bool conversion of Object, so it fails if MainController was
                // destroyed in the scene change, even though the reference is kept.
                Assert.True(main);
            }
            finally
            {
                // The handler is removed in finally so later tests do not keep collecting log
                // lines into this list.
                Application.logMessageReceived -= onLog;
            }
        }
    }

    [Fact]
    public void StringsAndSettingsComeFromTheShippedResources()
    {
        EngineSetup.Fresh();
        Dictionary<string, string> loaded = null;
        LocalisedStrings.LoadStrings(MainController.Instance, strings => loaded = strings);
        // Looking up a key that is missing returns the key itself, as the "no_such_key" check
        // shows.
        Assert.Equal("Restart", LocalisedStrings.FindStringForKey("restart"));
        Assert.Equal(loaded["label_go"], CMS.LocalisedStringsUtils.FindStringForKey("label_go"));
        Assert.Equal("no_such_key", LocalisedStrings.FindStringForKey("no_such_key"));

        bool called = false;
        Config.Init(() => called = true, MainController.Instance);
        // The callback is checked straight after Init with no frame run, so it must be called
        // before Init returns.
        Assert.True(called);
        Assert.StartsWith("http://127.0.0.1:", Config.ServerURL);
        Assert.Equal("sandbox", Config.AdjustEnvironment);
        Assert.True(Cheats.Enabled);
    }

    [Fact]
    public void CallbacksAddedFromAnotherThreadRunOnTheNextFrameInOrder()
    {
        EngineSetup.Fresh();
        var sync = new GameObject("CallbackSynchroniser").AddComponent<CallbackSynchroniser>();
        EngineHost.RunFrame();
        var ran = new List<int>();
        var worker = new Thread(() =>
        {
            sync.AddCallback(() => ran.Add(Thread.CurrentThread.ManagedThreadId));
            sync.AddCallback(() => ran.Add(-1));
        });
        worker.Start();
        // Join makes sure both callbacks are queued before the check that nothing has run yet.
        worker.Join();
        Assert.Empty(ran);

        EngineHost.RunFrame();
        // The first callback records the thread it runs on, which is the test's thread, not the
        // worker's. Order is kept as queued.
        Assert.Equal(new[] { Thread.CurrentThread.ManagedThreadId, -1 }, ran);
    }
}
