/*
 * Tests the download manager against a local HTTP server started for each test: two callers
 * sharing one download, the on-disk cache, group preloading, and the Retry and Restart prompts
 * shown when a required asset fails. Each test first calls EngineSetup.Fresh, which resets the
 * engine, the settings and the manager's static loading table. It then runs frames with
 * EngineSetup.RunUntil until the callbacks fire, because the server answers on other threads.
 * Start must run before any path that shows a prompt, because the error prompt needs strings,
 * settings and analytics.
 */
using System.Collections.Generic;
using System.IO;
using CMS;
using Popups;
using Rennelor;
using Rennelor.Tools;
using UnityEngine;
using Xunit;

public class DownloadTests
{
    /// <summary>
    /// An empty MonoBehaviour that is passed as the owner argument of the download calls.
    /// </summary>
    public class Owner : MonoBehaviour
    {
    }

    // An asset definition as the content holds it inline.
    private static ObsatiaAssetDefinition Asset(string url, string path)
    {
        ObsatiaAssetDefinition asset;
        // Builds the definition with the same parser the content data goes through, from a
        // dictionary holding only the url and path keys, so each test sets where the asset
        // downloads from and where it is cached.
        Parsing.Parse(out asset, new Dictionary<string, object> { { "url", url }, { "path", path } }, new CMSReferenceCache(), null);
        return asset;
    }

    // As the Bootstrap scene and the start leave them: the persistent objects, the strings, the
    // settings and analytics (the error prompt reports to it).
    private static Owner Start()
    {
        // Runs the steps in startup order: a component on the persistent controller, then strings,
        // then settings, then analytics. The empty callbacks mean the test does not wait for
        // strings or settings to finish loading.
        MainController.Instance.gameObject.AddComponent<Rennelor.Tools.Net.CallbackSynchroniser>();
        LocalisedStrings.LoadStrings(MainController.Instance, strings => { });
        Config.Init(() => { }, MainController.Instance);
        MainController.Instance.InitAnalyticsController();
        return new GameObject("Owner").AddComponent<Owner>();
    }

    // Waits for the prompt to take input, reads its button and clicks it.
    private static string ClickPrompt()
    {
        Prompt prompt = null;
        // The assignment inside the condition keeps the found prompt for the lines below. RunUntil
        // fails the test if no prompt is ready within thirty seconds.
        EngineSetup.RunUntil(() => (prompt = Object.FindObjectOfType<Prompt>()) != null && prompt.ConfirmButton.enabled);
        string label = prompt.ConfirmLabel.text;
        // The label is read before the click because clicking can close and destroy the prompt.
        prompt.ConfirmButton.Click();
        return label;
    }

    [Fact]
    public void TwoCallersInOneFrameShareOneDownloadAndTheNextIsServedFromTheCache()
    {
        using (var server = new StandInServer(0, EngineSetup.Root))
        {
            EngineSetup.Fresh(server);
            var owner = Start();
            var asset = Asset(server.Url + "/assets/crew/001_icon.png", "/crew/001_icon.png");
            var loaded = new List<WWW>();

            DownloadManager.LoadFromCacheOrDownload(owner, asset, (a, www) => loaded.Add(www));
            DownloadManager.LoadFromCacheOrDownload(owner, asset, (a, www) => loaded.Add(www));
            EngineSetup.RunUntil(() => loaded.Count == 2);

            Assert.Same(loaded[0], loaded[1]);
            Assert.Equal(asset.URL, loaded[0].url);
            // The asset path "/crew/001_icon.png" maps to crew/001_icon.png under the temporary
            // cache folder, and that file must hold exactly the downloaded bytes.
            string cached = Path.Combine(Application.temporaryCachePath, "crew", "001_icon.png");
            Assert.Equal(loaded[0].bytes, File.ReadAllBytes(cached));

            DownloadManager.LoadFromCacheOrDownload(owner, asset, (a, www) => loaded.Add(www));
            EngineSetup.RunUntil(() => loaded.Count == 3);
            Assert.Equal("file://" + cached, loaded[2].url);
        }
    }

    [Fact]
    public void APreloadedGroupCallsBackWhenOneOfItsAssetsIsAlreadyLoading()
    {
        using (var server = new StandInServer(0, EngineSetup.Root))
        {
            EngineSetup.Fresh(server);
            var owner = new GameObject("Owner").AddComponent<Owner>();
            var loading = Asset(server.Url + "/assets/crew/004_icon.png", "/crew/004_icon.png");
            bool cached = false;

            // Starts the first asset with no callback, so it is already in the loading table when
            // the group below asks for it.
            DownloadManager.LoadFromCacheOrDownload(owner, loading);
            DownloadManager.PreloadGroupAndCache(owner, new List<ObsatiaAssetDefinition> { loading, Asset(server.Url + "/assets/crew/005_icon.png", "/crew/005_icon.png") }, () => cached = true);
            // The group must still call back once both assets are ready, even though one of them
            // was started outside the group.
            EngineSetup.RunUntil(() => cached);
        }
    }

    [Fact]
    public void ARequiredAssetThatFailsOffersRetryTwiceThenRestartAfterWhichItLoadsAgain()
    {
        // A server that is opened and disposed at once leaves a port with nothing listening, so
        // downloads from it fail. The same port is opened again further down.
        var down = new StandInServer(0, EngineSetup.Root);
        down.Dispose();
        using (var server = new StandInServer(0, EngineSetup.Root))
        {
            EngineSetup.Fresh(server);
            var owner = Start();
            var asset = Asset(down.Url + "/assets/crew/003_icon.png", "/crew/003_icon.png");
            bool failed = false;

            // With no success callback, a failure callback and true as the last argument, a
            // failure goes to prompts instead, and the failure callback is never called, as
            // asserted below.
            DownloadManager.LoadFromCacheOrDownload(owner, asset, null, (a, www) => failed = true, true);

            // The failure prompt offers Retry twice, then Restart, and Restart leaves the game in
            // the Startup scene.
            Assert.Equal("Retry", ClickPrompt());
            Assert.Equal("Retry", ClickPrompt());
            Assert.Equal("Restart", ClickPrompt());
            Assert.Equal("Startup", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Assert.False(failed);

            WWW loaded = null;
            // With the port answering again after the restart, the same asset loads, so the
            // earlier failure left no entry that blocks a new request.
            using (new StandInServer(down.Port, EngineSetup.Root))
            {
                DownloadManager.LoadFromCacheOrDownload(MainController.Instance, asset, (a, www) => loaded = www);
                EngineSetup.RunUntil(() => loaded != null);
            }
        }
    }

    [Fact]
    public void ARetryThatSucceedsCallsTheFirstCallerBack()
    {
        var down = new StandInServer(0, EngineSetup.Root);
        down.Dispose();
        using (var server = new StandInServer(0, EngineSetup.Root))
        {
            EngineSetup.Fresh(server);
            var owner = Start();
            var asset = Asset(down.Url + "/assets/crew/002_icon.png", "/crew/002_icon.png");
            WWW loaded = null;

            // The asset is required again, this time with a success callback. The prompt is only
            // found here, not clicked, so that the server can be opened before Retry.
            DownloadManager.LoadFromCacheOrDownload(owner, asset, (a, www) => loaded = www, null, true);
            Prompt prompt = null;
            EngineSetup.RunUntil(() => (prompt = Object.FindObjectOfType<Prompt>()) != null && prompt.ConfirmButton.enabled);
            // Opening a server on the failed port before clicking Retry lets the retried request
            // succeed and reach the first caller's callback.
            using (new StandInServer(down.Port, EngineSetup.Root))
            {
                prompt.ConfirmButton.Click();
                EngineSetup.RunUntil(() => loaded != null);
            }

            Assert.Equal(asset.URL, loaded.url);
            Assert.True(File.Exists(Path.Combine(Application.temporaryCachePath, "crew", "002_icon.png")));
        }
    }
}
