using System.Linq;
using Rennelor.Tools.Net;
using Rennelor.Tools.Obsatia;
using UnityEngine;
using Xunit;

public class AnalyticsTests
{
    private const string SavedTrackEvents = "ObsatiaAnalytics-track-Events";

    [Fact]
    public void TrackedEventsAreSavedUploadedAndRemovedOnSuccess()
    {
        EngineSetup.Fresh();
        using (var server = new StandInServer(0, EngineSetup.Root))
        {
            new Connector(new GameObject("Root").AddComponent<CallbackSynchroniser>());
            var analytics = new ObsatiaAnalytics(server.Url, "game-dev", "1.0.0", false);

            analytics.Track("boot", new System.Collections.Generic.Dictionary<string, object> { { "id", "lcd_login_start" } });
            Assert.Contains("lcd_login_start", PlayerPrefs.GetString(SavedTrackEvents));

            EngineSetup.RunUntil(() => PlayerPrefs.GetString(SavedTrackEvents) == "[]");
            var received = server.AnalyticsReceived.Single();
            Assert.Equal("track", received.Key);
            Assert.Equal("boot", (string)received.Value["event"]);
            Assert.Equal("lcd_login_start", (string)received.Value["properties"]["id"]);
        }
    }

    [Fact]
    public void EventsThatFailToUploadStaySavedAndGoOnTheNextStart()
    {
        EngineSetup.Fresh();
        var root = new GameObject("Root").AddComponent<CallbackSynchroniser>();
        new Connector(root);
        int port;
        using (var down = new StandInServer(0, EngineSetup.Root))
            port = down.Port;
        var analytics = new ObsatiaAnalytics("http://127.0.0.1:" + port, "game-dev", "1.0.0", false);
        analytics.Track("start");
        EngineHost.RunFor(0.5f);
        System.Threading.Thread.Sleep(200);
        EngineHost.RunFor(0.5f);
        Assert.Contains("\"start\"", PlayerPrefs.GetString(SavedTrackEvents));

        using (var server = new StandInServer(port, EngineSetup.Root))
        {
            new Connector(root);
            new ObsatiaAnalytics(server.Url, "game-dev", "1.0.0", false);
            EngineSetup.RunUntil(() => server.AnalyticsReceived.Count >= 1);
            Assert.All(server.AnalyticsReceived, received => Assert.Equal("start", (string)received.Value["event"]));
            EngineSetup.RunUntil(() => PlayerPrefs.GetString(SavedTrackEvents) == "[]");
        }
    }
}
