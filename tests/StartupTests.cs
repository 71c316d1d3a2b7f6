/*
 * End-to-end tests of the startup chain against a StandInServer. Each test loads Bootstrap and
 * runs frames until the Hub scene is active. It then checks the login, the content load, the user
 * load, settings and the analytics "boot" events the server received. The tests cover a first
 * start, a restart through the scene manager, and a start with LCD switched off that reuses an
 * identity kept in PlayerPrefs.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using GameScenes = BountyStars.SceneManager;

public class StartupTests
{
    private static void StartToTheHub()
    {
        EngineHost.RegisterScene("Bootstrap", EngineData.BuildBootstrap);
        UnityEngine.SceneManagement.SceneManager.LoadScene("Bootstrap");
        // RunUntil drives frames until the Hub is active, so each step of the chain gets all the
        // frames it needs.
        EngineSetup.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Hub");
    }

    private static List<string> BootEvents(StandInServer server)
    {
        // This keeps only "boot" events and reads their properties.id, in the order the server
        // received them.
        return server.AnalyticsReceived.Where(e => (string)e.Value["event"] == "boot").Select(e => (string)e.Value["properties"]["id"]).ToList();
    }

    [Fact]
    public void TheStartLogsInLoadsTheContentUpdateAndTheUserThenTracksStart()
    {
        using (var server = new StandInServer(0, EngineSetup.Root))
        {
            EngineSetup.Fresh(server);
            StartToTheHub();

            Assert.Equal(CoreState.State.Initialised, MainController.Instance.CoreState.GetState());
            Assert.Equal("Lcd:" + LCD.LcdLogin.UserId, User.Instance.Profile.GetUserID());
            Assert.NotNull(MainController.Instance.CMSData.SectorsData["outer_rim"]);
            Assert.Equal(server.Url + StandInServer.ContentPath, PlayerPrefs.GetString("cms_url"));
            // Login is called twice. The first reply asks for a content update, the content is
            // loaded, and then login runs again, as the boot events below show.
            Assert.Equal(new[] { "POST /identity/login", "POST /identity/login", "GET /user" }, server.ApiCalls);
            Assert.Equal(com.adjust.sdk.AdjustEnvironment.Sandbox, com.adjust.sdk.Adjust.StartedWith.environment);

            EngineSetup.RunUntil(() => server.AnalyticsReceived.Any(e => (string)e.Value["event"] == "start"));
            Assert.Equal(new[] { "lcd_login_start", "lcd_login_complete", "server_login_start", "content_update_required", "cms_load_start",
                                 "cms_load_complete", "server_login_start", "server_login_complete", "load_user_data_start", "load_user_data_complete" },
                         BootEvents(server));
            // The start event is checked only after RunUntil has seen it, and it must arrive
            // exactly once.
            Assert.Single(server.AnalyticsReceived, e => (string)e.Value["event"] == "start");
        }
    }

    [Fact]
    public void ARestartClearsTheUserAndContentAndRunsAgainWithoutReloadingSettings()
    {
        using (var server = new StandInServer(0, EngineSetup.Root))
        {
            EngineSetup.Fresh(server);
            StartToTheHub();
            var log = new List<string>();
            Application.LogCallback onLog = (text, stack, type) => log.Add(text);
            Application.logMessageReceived += onLog;
            try
            {
                GameScenes.LoadScene(GameScenes.SceneName.Startup, GameScenes.SceneName.Bootstrap);
                EngineHost.RunFrame();
                // One frame after the restart is asked for, both the user profile and the content
                // are already cleared.
                Assert.Null(User.Instance.Profile);
                Assert.Null(MainController.Instance.CMSData);

                EngineSetup.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Hub");
                Assert.NotNull(User.Instance.Profile);
                Assert.Contains(log, line => line.StartsWith("CoreState Cleanup"));
                // The cleanup runs, but the settings are not loaded a second time.
                Assert.DoesNotContain(log, line => line.StartsWith("CoreState LoadConfig"));
                EngineSetup.RunUntil(() => BootEvents(server).Contains("game_restart"));
            }
            finally
            {
                Application.logMessageReceived -= onLog;
            }
        }
    }

    [Fact]
    public void WithLcdSwitchedOffTheLastKnownIdentityLogsIn()
    {
        using (var server = new StandInServer(0, EngineSetup.Root))
        {
            EngineSetup.Fresh(server);
            Cheats.Instance.DisableLCD = true;
            PlayerPrefs.SetString("last_known_lcd_user", "returning-player");
            PlayerPrefs.SetString("last_known_lcd_token", "kept-token");

            StartToTheHub();
            // The user id is built from the stored user name with the same "Lcd:" prefix a normal
            // LCD login gets.
            Assert.Equal("Lcd:returning-player", User.Instance.Profile.GetUserID());
            Assert.DoesNotContain("lcd_login_start", BootEvents(server));
        }
    }
}
