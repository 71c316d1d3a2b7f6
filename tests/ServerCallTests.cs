using System.Collections.Generic;
using System.Linq;
using BountyStars;
using BountyStars.Api.State.Errors.Responses;
using BountyStars.Api.State.Users.Responses;
using Popups;
using Rennelor.Tools.Net;
using UnityEngine;
using Xunit;

public class ServerCallTests
{
    // What the start has set up by the time the game calls its server: strings, settings,
    // analytics and the main thread hand-off in the Bootstrap scene's persistent object.
    private static GameAPI Connect(StandInServer server, bool contentIsCurrent = true)
    {
        EngineSetup.Fresh(server);
        // Storing the server's content version marks the content as current. Passing false leaves
        // it unset so that login reports an update.
        if (contentIsCurrent)
            PlayerPrefs.SetString("ObsatiaCMS-ContentVersion", server.ContentVersion);
        var main = new GameObject("MainController");
        main.AddComponent<CallbackSynchroniser>();
        var controller = main.AddComponent<MainController>();
        LocalisedStrings.LoadStrings(controller, strings => { });
        Config.Init(() => { }, controller);
        controller.InitAnalyticsController();
        // Config.Init has to run before this line, because the API is built from Config.ServerURL.
        return new GameAPI(Config.ServerURL);
    }

    /// <summary>
    /// Logs in with fixed credentials and runs frames until the login callback fires. Every test
    /// that starts here therefore already has one POST /identity/login in the server's log.
    /// </summary>
    private static GameAPI LoggedIn(StandInServer server)
    {
        var api = Connect(server);
        bool loggedIn = false;
        api.Login(() => loggedIn = true, "player-1", "token-1", true, null, true);
        EngineSetup.RunUntil(() => loggedIn);
        return api;
    }

    /// <summary>
    /// Runs 0.2 seconds of frames so a prompt that is still opening is in the scene, then returns
    /// the first prompt found, or null if there is none.
    /// </summary>
    private static Prompt VisiblePrompt()
    {
        EngineHost.RunFor(0.2f);
        return Object.FindObjectOfType<Prompt>();
    }

    [Fact]
    public void LoginSetsTheCredentialsAndASignedCallComesBackOnALaterFrame()
    {
        using (var server = new StandInServer(0, EngineSetup.Root))
        {
            var api = LoggedIn(server);
            UserResponse user = null;
            // The callback never runs inside GetUser itself, so user is still null right after the
            // call.
            api.GetUser(response => user = response, true);
            Assert.Null(user);

            EngineSetup.RunUntil(() => user != null);
            Assert.Equal("Lcd:player-1", user.Profile.UserId);
            Assert.Equal(new[] { "POST /identity/login", "GET /user" }, server.ApiCalls);
            Assert.Null(VisiblePrompt());
        }
    }

    [Fact]
    public void CallsMadeTogetherGoOneAfterAnotherAndCallBackInOrder()
    {
        using (var server = new StandInServer(0, EngineSetup.Root))
        {
            var api = LoggedIn(server);
            var order = new List<int>();
            // Three GetUser calls in one frame. Copying i into call gives each callback its own
            // number to record, rather than the loop variable's final value.
            for (int i = 1; i <= 3; i++)
            {
                int call = i;
                api.GetUser(response => order.Add(call), true);
            }

            EngineSetup.RunUntil(() => order.Count == 3);
            Assert.Equal(new[] { 1, 2, 3 }, order);
            Assert.Equal(3, server.ApiCalls.Count(c => c == "GET /user"));
        }
    }

    [Fact]
    public void AServerErrorIsRetriedThreeTimesThenOffersRetry()
    {
        using (var server = new StandInServer(0, EngineSetup.Root))
        {
            var api = LoggedIn(server);
            // Three 500s cover the automatic attempts. The prompt appears after the third GET
            // /user, and a fourth, sent by Retry, succeeds.
            server.FailNext("/user", 500, 3);
            UserResponse user = null;
            api.GetUser(response => user = response, true);

            // Waits for both the third request and a prompt, so the checks see the prompt that
            // follows the last automatic attempt.
            EngineSetup.RunUntil(() => server.ApiCalls.Count(c => c == "GET /user") == 3 && Object.FindObjectOfType<Prompt>() != null);
            var prompt = VisiblePrompt();
            Assert.Equal(LocalisedStrings.FindStringForKey("communication_error_message"), prompt.MessageText.text);
            Assert.Equal("Retry", prompt.ConfirmLabel.text);

            prompt.ConfirmButton.Click();
            EngineSetup.RunUntil(() => user != null);
            Assert.Equal(4, server.ApiCalls.Count(c => c == "GET /user"));
        }
    }

    [Fact]
    public void AServerErrorStillFailingAtTheFifthAttemptOffersARestartButNoConnectionOffersRetry()
    {
        using (var server = new StandInServer(0, EngineSetup.Root))
        {
            var api = LoggedIn(server);
            // Five failures: three automatic attempts, then Retry clicked for attempts 4 and 5.
            // After that the prompt changes from Retry to Restart.
            server.FailNext("/user", 500, 5);
            api.GetUser(response => { }, true);
            for (int attempt = 4; attempt <= 5; attempt++)
            {
                EngineSetup.RunUntil(() => Object.FindObjectOfType<Prompt>() != null);
                var retry = VisiblePrompt();
                Assert.Equal("Retry", retry.ConfirmLabel.text);
                retry.ConfirmButton.Click();
                EngineHost.RunFor(0.3f);
                int calls = attempt;
                EngineSetup.RunUntil(() => server.ApiCalls.Count(c => c == "GET /user") == calls);
            }
            EngineSetup.RunUntil(() => Object.FindObjectOfType<Prompt>() != null);
            var restart = VisiblePrompt();
            Assert.Equal("Restart", restart.ConfirmLabel.text);
            Assert.Equal(LocalisedStrings.FindStringForKey("max_retry_message"), restart.MessageText.text);
        }

        // With the server disposed, nothing answers the request. Three rounds of Retry each bring
        // another Retry prompt rather than Restart.
        using (var down = new StandInServer(0, EngineSetup.Root))
        {
            var api = LoggedIn(down);
            down.Dispose();
            api.GetUser(response => { }, true);
            for (int prompt = 1; prompt <= 3; prompt++)
            {
                EngineSetup.RunUntil(() => Object.FindObjectOfType<Prompt>() != null);
                var retry = VisiblePrompt();
                Assert.Equal("Retry", retry.ConfirmLabel.text);
                retry.ConfirmButton.Click();
                EngineHost.RunFor(0.3f);
            }
        }
    }

    [Fact]
    public void ABadRequestOffersOnlyARestart()
    {
        using (var server = new StandInServer(0, EngineSetup.Root))
        {
            var api = LoggedIn(server);
            // A 400 gets no automatic retry: exactly one GET /user reaches the server, and the
            // only choice offered is Restart.
            server.FailNext("/user", 400);
            api.GetUser(response => { }, true);

            EngineSetup.RunUntil(() => Object.FindObjectOfType<Prompt>() != null);
            var prompt = VisiblePrompt();
            Assert.Equal("Restart", prompt.ConfirmLabel.text);
            Assert.Single(server.ApiCalls, c => c == "GET /user");

            // The handler is attached only around the click so it records just the scenes the
            // restart loads: Bootstrap, then Startup.
            var scenesLoaded = new List<string>();
            System.Action<UnityEngine.SceneManagement.Scene, UnityEngine.SceneManagement.LoadSceneMode> onLoaded = (scene, mode) => scenesLoaded.Add(scene.name);
            UnityEngine.SceneManagement.SceneManager.sceneLoaded += onLoaded;
            prompt.ConfirmButton.Click();
            EngineHost.RunFor(0.3f);
            UnityEngine.SceneManagement.SceneManager.sceneLoaded -= onLoaded;
            Assert.Equal(new[] { "Bootstrap", "Startup" }, scenesLoaded.Take(2));
        }
    }

    [Fact]
    public void AnExpiredSessionLogsInAgainAndResends()
    {
        using (var server = new StandInServer(0, EngineSetup.Root))
        {
            var api = LoggedIn(server);
            // The next call meets an expired session. The API logs in again and resends it, so the
            // log shows two logins and two GETs.
            server.ExpireSessions();
            UserResponse user = null;
            api.GetUser(response => user = response, true);

            EngineSetup.RunUntil(() => user != null);
            Assert.Equal(new[] { "POST /identity/login", "GET /user", "POST /identity/login", "GET /user" }, server.ApiCalls);
        }
    }

    [Fact]
    public void CallsExpiringWhileTheLoginWaitsAreAllResentAndALaterExpiryLogsInAgain()
    {
        using (var server = new StandInServer(0, EngineSetup.Root))
        {
            var api = LoggedIn(server);
            server.ExpireSessions();
            // The login that the first expired call starts is told to wait (429); a call made
            // meanwhile goes out and meets the expired session too.
            server.FailNext("/identity/login", 429);
            bool loginWaits = false;
            // The 429 is detected through the log line it produces. The handler is removed once it
            // has fired.
            Application.LogCallback onLog = (message, trace, type) => loginWaits |= message.StartsWith("Too Many Requests");
            Application.logMessageReceived += onLog;
            int answers = 0;
            api.GetUser(response => answers++, true);
            EngineSetup.RunUntil(() => loginWaits);
            Application.logMessageReceived -= onLog;
            // This call goes out while the login is still waiting, and both calls must still be
            // answered.
            api.GetUser(response => answers++, true);
            EngineSetup.RunUntil(() => answers == 2);

            server.ExpireSessions();
            api.GetUser(response => answers++, true);
            EngineSetup.RunUntil(() => answers == 3);
            // Counts logins across both expiries, including the one refused with 429.
            Assert.Equal(4, server.ApiCalls.Count(call => call == "POST /identity/login"));
        }
    }

    [Fact]
    public void AContentUpdateAtLoginStoresTheNewAddressAndCallsBack()
    {
        using (var server = new StandInServer(0, EngineSetup.Root))
        {
            // The content version is left unset, so login reports a content update. The update
            // callback receives the server's content URL, which is also saved under cms_url, and
            // no prompt appears.
            var api = Connect(server, false);
            string updateUrl = null;
            api.Login(() => { }, "player-1", "token-1", true, url => { updateUrl = url; return true; }, true);

            EngineSetup.RunUntil(() => updateUrl != null);
            Assert.Equal(server.Url + StandInServer.ContentPath, updateUrl);
            Assert.Equal(updateUrl, PlayerPrefs.GetString("cms_url"));
            Assert.Null(VisiblePrompt());
        }
    }

    [Fact]
    public void AWrongChecksumShowsTheChecksumPromptAndTracksIt()
    {
        using (var server = new StandInServer(0, EngineSetup.Root))
        {
            var api = LoggedIn(server);
            // A broken checksum on the next response goes straight to the max-retry message, and
            // an analytics action with id checksum_fail is sent to the server.
            server.BreakNextChecksum();
            api.GetUser(response => { }, true);

            EngineSetup.RunUntil(() => Object.FindObjectOfType<Prompt>() != null);
            Assert.Equal(LocalisedStrings.FindStringForKey("max_retry_message"), VisiblePrompt().MessageText.text);
            EngineSetup.RunUntil(() => server.AnalyticsReceived.Any(e => (string)e.Value["event"] == "action" && (string)e.Value["properties"]["id"] == "checksum_fail"));
        }
    }

    [Fact]
    public void AnErrorCallbackThatHandlesTheErrorSkipsRetriesAndPrompts()
    {
        using (var server = new StandInServer(0, EngineSetup.Root))
        {
            var api = LoggedIn(server);
            // The trash call's error callback returns true, marking the error handled. The result
            // is a single request with no retries and no prompt, and the later GetUser still goes
            // out and is answered.
            server.FailNext("/campaign/cargo/trash", 500);
            ErrorResponse handled = null;
            api.TrashCargoItems(new List<BountyStars.Api.State.Campaigns.Requests.CargoRequest>(), response => { }, error => { handled = error; return true; });
            UserResponse user = null;
            api.GetUser(response => user = response, true);

            EngineSetup.RunUntil(() => user != null);
            Assert.Equal(500, handled.Error.Code);
            Assert.Single(server.ApiCalls, c => c == "POST /campaign/cargo/trash");
            Assert.Null(VisiblePrompt());
        }
    }
}
