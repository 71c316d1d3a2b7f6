using System.Linq;
using Rennelor.Tools.Net;
using Rennelor.Tools.Obsatia;
using UnityEngine;
using Xunit;

public class AnalyticsTests
{
    /// <summary>
    /// PlayerPrefs key holding the saved track events as a JSON array; the tests read the string
    /// "[]" as everything uploaded.
    /// </summary>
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
            // The event is already saved when Track returns, before any frame has run.
            Assert.Contains("lcd_login_start", PlayerPrefs.GetString(SavedTrackEvents));

            EngineSetup.RunUntil(() => PlayerPrefs.GetString(SavedTrackEvents) == "[]");
            var received = server.AnalyticsReceived.Single();
            Assert.Equal("track", received.Key);
            Assert.Equal("boot", (string)received.Value["event"]);
            Assert.Equal("lcd_login_start", (string)received.Value["properties"]["id"]);
        }
    }

    [Fact]
    public void ANodeEndReportsItsRewardWhenOnlyIntelCreditsOrJumpsAreRewarded()
    {
        using (var server = new StandInServer(0, EngineSetup.Root))
        {
            GameStart.ToHub(server);
            User.Instance.MissionData.Debug_SetPlayerData(new CrewMember[0], new BountyStars.UserModel.Ship[0]);
            AnalyticsController.NodeStart(3, "battle", "scenario_1");
            // The 250 passed here is expected back as intel 2.5, beside campaign currency 40 and
            // one extra jump.
            AnalyticsController.NodeEnd("win", -1, 250, 40, 1);

            // The node event that carries an outcome is the end report; each call looks it up in a
            // fresh copy of the received list.
            System.Func<Newtonsoft.Json.Linq.JToken> end = () => server.AnalyticsReceived.ToList()
                .Where(e => (string)e.Value["event"] == "node").Select(e => e.Value["properties"]).FirstOrDefault(p => p["outcome"] != null);
            EngineSetup.RunUntil(() => end() != null);
            Assert.Equal(2.5, (double)end()["reward"]["intel"]);
            Assert.Equal(40, (int)end()["reward"]["campaign_currency"]);
            Assert.Equal(1, (int)end()["reward"]["extra_jumps"]);
        }
    }

    [Fact]
    public void EventsThatFailToUploadStaySavedAndGoOnTheNextStart()
    {
        EngineSetup.Fresh();
        using (var server = new StandInServer(0, EngineSetup.Root))
        {
            // Five failed uploads in a row reach the buffer's error limit, so it stops trying.
            server.FailNext("/track", 500, 5);
            new Connector(new GameObject("Root").AddComponent<CallbackSynchroniser>());
            new ObsatiaAnalytics(server.Url, "game-dev", "1.0.0", false).Track("start");
            EngineSetup.RunUntil(() => server.ApiCalls.Count == 0 && server.AnalyticsReceived.Count == 0 && !server.HasFailuresLeft("/track"));
            // After half a second more, nothing may have reached the server and the event must
            // still be saved.
            EngineHost.RunFor(0.5f);
            Assert.Contains("\"start\"", PlayerPrefs.GetString(SavedTrackEvents));
            Assert.Empty(server.AnalyticsReceived);

            new Connector(new GameObject("Root").AddComponent<CallbackSynchroniser>());
            // A second start, with no new Track call, is expected to upload the event the first
            // start left saved.
            new ObsatiaAnalytics(server.Url, "game-dev", "1.0.0", false);
            EngineSetup.RunUntil(() => PlayerPrefs.GetString(SavedTrackEvents) == "[]");
            Assert.Equal("start", (string)server.AnalyticsReceived.Single().Value["event"]);
        }
    }

    [Fact]
    public void AnEventPushedAfterAClearDuringAnUploadIsKeptAndSent()
    {
        EngineSetup.Fresh();
        using (var server = new StandInServer(0, EngineSetup.Root))
        {
            new Connector(new GameObject("Root").AddComponent<CallbackSynchroniser>());
            var buffer = new ObsatiaAnalyticsEventBuffer(server.Url, false, "agent", "track", false);
            buffer.PushEvent(new System.Collections.Generic.Dictionary<string, object> { { "event", "cleared" } });
            buffer.ClearAllEvents();
            buffer.PushEvent(new System.Collections.Generic.Dictionary<string, object> { { "event", "kept" } });

            // Both events reach the server and "kept" comes second, so the clear didn't drop the
            // push made after it.
            EngineSetup.RunUntil(() => server.AnalyticsReceived.Count == 2);
            Assert.Equal("kept", (string)server.AnalyticsReceived[1].Value["event"]);
        }
    }
}
