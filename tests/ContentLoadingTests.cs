/*
 * Exercises content loading against a StandInServer that serves a repository root.
 * ObsatiaCMS.LoadData fetches cms_data.json, caches it under a version-based name and sends an
 * ETag on later calls. When asked for local data, it returns the cache or else the bundled
 * StreamingAssets copy. FileManager queues asset files and reports each one through its callbacks.
 * CMSLoading repeats the game start's steps and parses the result into CMS.CMSData. The low-level
 * tests call Setup first, because it resets the engine, writes both copies and creates the Loader
 * component passed to the loaders. Each helper pumps frames with EngineSetup.RunUntil until its
 * callback fires.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Rennelor.Tools;
using Rennelor.Tools.Net;
using Rennelor.Tools.Obsatia;
using UnityEngine;
using Xunit;

public class ContentLoadingTests
{
    /// <summary>
    /// An empty MonoBehaviour whose only use is to be handed to LoadData and FileManager.Init as
    /// their host object.
    /// </summary>
    public class Loader : MonoBehaviour
    {
    }

    /// <summary>
    /// The two copies differ only in their version text, so an assertion can tell which one a load
    /// returned.
    /// </summary>
    private const string Served = "{\"version\":\"served\"}";
    private const string Bundled = "{\"version\":\"bundled\"}";

    // A repository root of the test's own for the server (its src/StreamingAssets/cms_data.json), and a
    // bundled StreamingAssets folder with a different copy.
    private static string Setup(out Loader loader)
    {
        // Fresh runs before the folders are written. The bundled folder gets a path of its own so
        // that it never overlaps the served repo/src/StreamingAssets copy.
        EngineSetup.Fresh();
        string dir = Path.Combine(Application.dataPath, "repo");
        Directory.CreateDirectory(Path.Combine(dir, "src", "StreamingAssets"));
        File.WriteAllText(Path.Combine(dir, "src", "StreamingAssets", "cms_data.json"), Served);
        EngineHost.StreamingAssetsFolder = Path.Combine(Application.dataPath, "bundled");
        Directory.CreateDirectory(EngineHost.StreamingAssetsFolder);
        File.WriteAllText(Path.Combine(EngineHost.StreamingAssetsFolder, "cms_data.json"), Bundled);
        loader = new GameObject("Loader").AddComponent<Loader>();
        return dir;
    }

    private static ObsatiaCMS.LoadDataResult Load(bool local, string url, Loader loader)
    {
        // The result is nullable so that RunUntil can wait on "no result yet", and the callback
        // sets it once. The version "1.0.0" is what the cache name below is built from:
        // cms_data_1_0_0.json.
        ObsatiaCMS.LoadDataResult? result = null;
        ObsatiaCMS.LoadData(local, url, "1.0.0", loader, r => result = r);
        EngineSetup.RunUntil(() => result != null);
        return result.Value;
    }

    [Fact]
    public void LoadDataFetchesAndCachesTheContent()
    {
        Loader loader;
        using (var server = new StandInServer(0, Setup(out loader)))
        {
            // A first remote load succeeds and returns the served text. It also writes that text
            // to the version-named cache file, stores a quoted ETag and sets a non-empty content
            // version.
            var result = Load(false, server.Url + "/cms/data", loader);

            Assert.Equal(ObsatiaCMS.Result.Success, result.result);
            Assert.Equal(Served, result.data);
            Assert.Equal(Served, File.ReadAllText(Path.Combine(Application.temporaryCachePath, "cms_data_1_0_0.json")));
            Assert.StartsWith("\"", ObsatiaCMS.ETag);
            Assert.NotEmpty(ObsatiaCMS.ContentVersion);
        }
    }

    [Fact]
    public void ASecondLoadIsNotModifiedAndTheCacheLoads()
    {
        Loader loader;
        using (var server = new StandInServer(0, Setup(out loader)))
        {
            Load(false, server.Url + "/cms/data", loader);

            // The second remote load comes back as Aborted_CachedVersionMatches. A local load then
            // returns the cached served copy, not the bundled one.
            Assert.Equal(ObsatiaCMS.Result.Aborted_CachedVersionMatches, Load(false, server.Url + "/cms/data", loader).result);
            Assert.Equal(Served, Load(true, server.Url + "/cms/data", loader).data);
        }
    }

    [Fact]
    public void WithTheServerDownTheBundledCopyLoads()
    {
        Loader loader;
        // Disposing the server before any use leaves its Url pointing at nothing. The remote load
        // fails with Fail_UnknownErrorReturned, and with no cache written the local load falls
        // back to the bundled copy.
        var server = new StandInServer(0, Setup(out loader));
        server.Dispose();

        Assert.Equal(ObsatiaCMS.Result.Fail_UnknownErrorReturned, Load(false, server.Url + "/cms/data", loader).result);
        var local = Load(true, server.Url + "/cms/data", loader);
        Assert.Equal(ObsatiaCMS.Result.Success, local.result);
        Assert.Equal(Bundled, local.data);
    }

    private static ObsatiaSource Source(string path, string fileBase)
    {
        // Built from the same dictionary shape the content uses: "path" is the file's path and
        // "base" is the URL it is downloaded under.
        return new ObsatiaSource(new Dictionary<string, object> { { "path", path }, { "base", fileBase } });
    }

    private static List<string> LoadFiles(Loader loader, List<ObsatiaSource> sources, List<string> errors)
    {
        var loaded = new List<string>();
        bool finished = false;
        FileManager.Init(5, loader, false);
        // Records each loaded file's path and byte count, so the tests can check order and which
        // copy was read. The callbacks are static and stay set after this method returns.
        FileManager.OnFileLoaded = (www, src) => loaded.Add(src.Path + " " + www.WWW.bytes.Length);
        FileManager.OnErrorLoadingFile = () => errors.Add("error");
        FileManager.OnFinishedLoadingFilesWithOrWithoutErrors = () => finished = true;
        FileManager.LoadObsatiaExternalFiles(sources);
        // FileManager's counters carry over from an earlier run (Init keeps them), so the finished
        // callback can come before this run's last file: wait for every file's answer as well.
        EngineSetup.RunUntil(() => finished && loaded.Count + errors.Count >= sources.Count);
        return loaded;
    }

    [Fact]
    public void FileManagerLoadsQueuedFilesInOrderFromStreamingAssetsCacheAndDownload()
    {
        Loader loader;
        using (var server = new StandInServer(0, Setup(out loader)))
        {
            // There is one source per place a file can come from. shipped.txt is only in the
            // bundled folder, cached.txt only in the cache under its "7" folder, and new.png only
            // on the server. The bundled file is found without its leading "3" folder.
            Directory.CreateDirectory(Path.Combine(EngineHost.StreamingAssetsFolder, ":res"));
            File.WriteAllText(Path.Combine(EngineHost.StreamingAssetsFolder, ":res", "shipped.txt"), "shipped");
            Directory.CreateDirectory(Path.Combine(Application.temporaryCachePath, "7", ":res"));
            File.WriteAllText(Path.Combine(Application.temporaryCachePath, "7", ":res", "cached.txt"), "cached!");
            var sources = new List<ObsatiaSource>
            {
                Source("/3/:res/shipped.txt", server.Url + "/assets"),
                Source("/7/:res/cached.txt", server.Url + "/assets"),
                Source("/8/:res/new.png", server.Url + "/assets"),
            };
            var errors = new List<string>();

            var loaded = LoadFiles(loader, sources, errors);

            string png = Path.Combine(Application.temporaryCachePath, "8", ":res", "new.png");
            // Files arrive in queue order. Both text files are 7 bytes ("shipped", "cached!"). The
            // PNG's count matches the file now written to the cache under "8/:res", which shows
            // that downloads are cached by the path's leading number.
            Assert.Equal(new[] { "/3/:res/shipped.txt 7", "/7/:res/cached.txt 7", "/8/:res/new.png " + new FileInfo(png).Length }, loaded);
            Assert.Empty(errors);
        }
    }

    [Fact]
    public void FileManagerReportsAFailedFileAndGoesOnWithTheQueue()
    {
        Loader loader;
        using (var server = new StandInServer(0, Setup(out loader)))
        {
            // The first file fails on an unserved base and the second because absent.txt exists
            // nowhere. Each failure is reported, and the queue still goes on to load the third
            // file.
            var sources = new List<ObsatiaSource>
            {
                Source("/8/:res/missing.png", server.Url + "/nowhere"),
                Source("/3/:res/absent.txt", server.Url + "/assets"),
                Source("/9/:res/new.png", server.Url + "/assets"),
            };
            var errors = new List<string>();

            var loaded = LoadFiles(loader, sources, errors);

            Assert.Equal(2, errors.Count);
            Assert.Single(loaded);
            Assert.StartsWith("/9/:res/new.png", loaded[0]);
        }
    }

    [Fact]
    public void AStartUpThatQueuesNothingEndsSoLaterFilesStayLoaded()
    {
        Loader loader;
        Setup(out loader);
        Directory.CreateDirectory(Path.Combine(EngineHost.StreamingAssetsFolder, ":res"));
        File.WriteAllText(Path.Combine(EngineHost.StreamingAssetsFolder, ":res", "shipped.txt"), "shipped");
        // Start-up mode gets only a file that is in neither the bundle nor the cache, and whose
        // base URL nothing here serves. The test expects that start-up call to end, so that the
        // next load of shipped.txt from the bundle keeps its text in memory.
        FileManager.Init(5, loader, true);
        FileManager.LoadObsatiaExternalFilesOnStartUp(new List<ObsatiaSource> { Source("/8/:res/uncached.png", "http://127.0.0.1:1") });

        var shipped = Source("/3/:res/shipped.txt", "http://127.0.0.1:1");
        LoadFiles(loader, new List<ObsatiaSource> { shipped }, new List<string>());
        Assert.Equal("shipped", FileManager.GetLoadedText(shipped));
    }

    [Fact]
    public void ClearingFilesWhileOneLoadsLetsTheNextFilesLoad()
    {
        Loader loader;
        using (var server = new StandInServer(0, Setup(out loader)))
        {
            FileManager.Init(5, loader, false);
            FileManager.LoadObsatiaExternalFiles(new List<ObsatiaSource> { Source("/8/:res/first.png", server.Url + "/assets") });
            // Clears everything straight after queueing, while the first file may still be
            // loading. The next call must still load its own file.
            FileManager.ClearLoadedFilesFromMemory();

            var loaded = LoadFiles(loader, new List<ObsatiaSource> { Source("/9/:res/next.png", server.Url + "/assets") }, new List<string>());
            Assert.StartsWith("/9/:res/next.png", Assert.Single(loaded));

            // One file cleared while it loads lets the file queued behind it load.
            var first = Source("/10/:res/first.png", server.Url + "/assets");
            FileManager.LoadObsatiaExternalFiles(new List<ObsatiaSource> { first, Source("/11/:res/after.png", server.Url + "/assets") });
            // Clears only the first of two just-queued files. The callback set by the earlier
            // LoadFiles still appends to the same loaded list, so the second file arrives as its
            // second entry.
            FileManager.ClearLoadedFileFromMemory(FileManager.GetLoadedFile(first));
            EngineSetup.RunUntil(() => loaded.Count == 2);
            Assert.StartsWith("/11/:res/after.png", loaded[1]);
        }
    }

    // The game's services as the start has them when it comes to the content: the settings read,
    // a CallbackSynchroniser in the scene and the game API built.
    private static BountyStars.GameAPI StartServices(string serverUrl = null)
    {
        new GameObject("CallbackSynchroniser").AddComponent<CallbackSynchroniser>();
        Config.Init(() => { }, MainController.Instance);
        // Without a URL the API uses Config.ServerURL from the settings just read; the 471 test
        // passes a live server instead.
        var api = new BountyStars.GameAPI(serverUrl ?? Config.ServerURL);
        MainController.Instance.CoreState.GameAPI = api;
        return api;
    }

    // As CoreState loads the content.
    private static CMS.CMSData LoadContent()
    {
        CMS.CMSData content = null;
        // The callback builds CMSData from the loaded raw data, and RunUntil pumps frames until it
        // has run.
        new CMSLoading().LoadCMSData(MainController.Instance, loadedData => content = new CMS.CMSData(loadedData));
        EngineSetup.RunUntil(() => content != null);
        return content;
    }

    private static string CacheFile
    {
        // Named from the game's real version through ObsatiaUtils, unlike the "1.0.0" used by the
        // low-level tests.
        get { return Path.Combine(Application.temporaryCachePath, ObsatiaUtils.GetObsatiaCacheFileNameForVersion(ConfigUtils.GameVersion)); }
    }

    private static string ShippedContent
    {
        get { return File.ReadAllText(Path.Combine(EngineSetup.Root, "src", "StreamingAssets", "cms_data.json")); }
    }

    [Fact]
    public void CMSLoadingFetchesCachesAndParsesTheServedContent()
    {
        using (var server = new StandInServer(0, EngineSetup.Root))
        {
            EngineSetup.Fresh(server);
            StartServices();

            var content = LoadContent();

            // The parsed sector's crew pool holds the crew definitions themselves, resolved from
            // the served content's references.
            Assert.Equal(new[] { content.CrewMemberDefinitionData["001"], content.CrewMemberDefinitionData["002"] }, content.SectorsData["outer_rim"].AwardedCrewMemberPool);
            Assert.Equal(ShippedContent.Replace("127.0.0.1:5080", "127.0.0.1:" + server.Port), File.ReadAllText(CacheFile));
            Assert.Equal(server.ContentVersion, ObsatiaCMS.ContentVersion);
        }
    }

    [Fact]
    public void ASecondCMSLoadSendsTheETagAndParsesTheCacheOnNotModified()
    {
        using (var server = new StandInServer(0, EngineSetup.Root))
        {
            EngineSetup.Fresh(server);
            StartServices();
            LoadContent();
            // The cache is edited after the first load. If the second load shows the edited name,
            // it was parsed from the cache after a not-modified answer rather than downloaded
            // again.
            File.WriteAllText(CacheFile, File.ReadAllText(CacheFile).Replace("\"Rook\"", "\"Cached Rook\""));

            var content = LoadContent();

            Assert.Equal("Cached Rook", content.CrewMemberDefinitionData["001"].Name);
        }
    }

    [Fact]
    public void WithTheServerDownCMSLoadingParsesTheBundledCopy()
    {
        // The settings point at a dead server, and the bundled copy carries a changed name.
        // Parsing it proves the fallback, and no cache file is written for the failed fetch.
        var server = new StandInServer(0, EngineSetup.Root);
        server.Dispose();
        EngineSetup.Fresh(server);
        EngineHost.StreamingAssetsFolder = Path.Combine(Application.dataPath, "bundled");
        Directory.CreateDirectory(EngineHost.StreamingAssetsFolder);
        File.WriteAllText(Path.Combine(EngineHost.StreamingAssetsFolder, "cms_data.json"), ShippedContent.Replace("\"Rook\"", "\"Bundled Rook\""));
        StartServices();

        var content = LoadContent();

        Assert.Equal("Bundled Rook", content.CrewMemberDefinitionData["001"].Name);
        Assert.False(File.Exists(CacheFile));
    }

    [Fact]
    public void AfterA471TheNextLoadComesFromTheNewCmsUrlAndTheNextLoginIsAccepted()
    {
        // The settings name a content server that is down; the game server's 471 names its own.
        var settings = new StandInServer(0, EngineSetup.Root);
        settings.Dispose();
        using (var server = new StandInServer(0, EngineSetup.Root))
        {
            EngineSetup.Fresh(settings);
            var api = StartServices(server.Url + "/api/");
            string updateUrl = null;
            // The url callback is where the 471 answer arrives; the test waits until it has been
            // called before loading content.
            api.Login(() => { }, "player", "token", true, url => { updateUrl = url; return true; }, true);
            EngineSetup.RunUntil(() => updateUrl != null);

            LoadContent();

            // After the 471, the stored cms_url names the game server's content path, the content
            // comes from that server, and a second login is accepted.
            Assert.Equal(server.Url + StandInServer.ContentPath, PlayerPrefs.GetString("cms_url"));
            Assert.Equal(server.ContentVersion, ObsatiaCMS.ContentVersion);
            bool loggedIn = false;
            api.Login(() => loggedIn = true, true);
            EngineSetup.RunUntil(() => loggedIn);
        }
    }
}
