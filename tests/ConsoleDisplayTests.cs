using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ConsoleDisplayTests
{
    /// <summary>
    /// Runs two frames after the press so that the command's effect and its echoed label are both
    /// in place before the caller asserts.
    /// </summary>
    private static void Execute(string typed)
    {
        GUIHost.Type(typed);
        GUIHost.Press("Execute");
        EngineHost.RunFrame();
        EngineHost.RunFrame();
    }

    [Fact]
    public void LogShowsInThePaneTypingSuggestsAndExecuteRunsTheCommandWithItsWords()
    {
        EngineSetup.Fresh();
        var main = MainController.Instance;
        EngineHost.RunFrame();
        // With nothing typed, the first frame lists every registered command key in alphabetical
        // order, with Execute always last.
        Assert.Equal(new[] { "burke_and_best_dev", "disable_lcd", "load_local_where_possible", "show_crew_ids", "Execute" }, GUIHost.Buttons);

        // A plain Debug.Log line reaches the pane as a label after one frame.
        Debug.Log("hello console");
        EngineHost.RunFrame();
        Assert.Contains("hello console", GUIHost.Labels);

        // Typing "s" narrows the suggestions to keys that start with it. Of the four keys only
        // show_crew_ids matches, and Execute stays last.
        GUIHost.Type("s");
        EngineHost.RunFrame();
        EngineHost.RunFrame();
        Assert.Equal(new[] { "show_crew_ids", "Execute" }, GUIHost.Buttons);

        // Words after the command name are passed as arguments: "on" sets the switch. The typed
        // line is echoed with a "CONSOLE - " prefix.
        Execute("show_crew_ids on");
        Assert.True(Cheats.Instance.ShowCrewIds);
        Assert.Contains("CONSOLE - show_crew_ids on", GUIHost.Labels);

        // An unregistered name is echoed as unknown, quoting the whole typed text including its
        // word.
        Execute("warp 3");
        Assert.Contains("CONSOLE - unknown command 'warp 3'", GUIHost.Labels);
    }

    [Fact]
    public void ClickedSuggestionRunsAloneAndFlipsTheSwitchWhileAWordSetsIt()
    {
        EngineSetup.Fresh();
        var main = MainController.Instance;
        EngineHost.RunFrame();

        // Pressing a suggestion button and then Execute runs the command with no words, which
        // flips the switch from its fresh state to true.
        GUIHost.Press("disable_lcd");
        EngineHost.RunFrame();
        GUIHost.Press("Execute");
        EngineHost.RunFrame();
        Assert.True(Cheats.Instance.DisableLCD);

        // Neither the command's case nor the word's case matters. "On" sets the switch rather than
        // flipping it, so it stays true, and "off" clears it.
        Execute("DISABLE_LCD On");
        Assert.True(Cheats.Instance.DisableLCD);
        Execute("disable_lcd off");
        Assert.False(Cheats.Instance.DisableLCD);
    }

    [Fact]
    public void ATypedSwitchActsInTheStartedGameWithTheShippedSettings()
    {
        using (var server = new StandInServer(0, EngineSetup.Root))
        {
            // The switch is set from the console once in the hub, so that it is on when the game
            // restarts from Startup.
            GameStart.ToHub(server);
            Execute("disable_lcd on");
            var log = new List<string>();
            // Collects the text of every log message of any type. The handler is removed in
            // finally so that later tests do not feed this list.
            Application.LogCallback onLog = (text, stack, type) => log.Add(text);
            Application.logMessageReceived += onLog;
            try
            {
                // Reloading Startup and Bootstrap and then running frames until Hub is active.
                // With the switch on, the log must show the LCD step skipped and never its end
                // line.
                BountyStars.SceneManager.LoadScene(BountyStars.SceneManager.SceneName.Startup, BountyStars.SceneManager.SceneName.Bootstrap);
                EngineHost.RunFrame();
                EngineSetup.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Hub");
                Assert.Contains("CoreState skipping LCD", log);
                Assert.DoesNotContain(log, line => line.StartsWith("CoreState LCDLogin End"));
            }
            finally
            {
                Application.logMessageReceived -= onLog;
            }
        }
    }

    [Fact]
    public void WarningsAndErrorsStayOutOfThePane()
    {
        EngineSetup.Fresh();
        var main = MainController.Instance;
        // A warning and an error logged before the first frame leave the label list empty, so only
        // plain logs reach the pane.
        Debug.LogWarning("a warning");
        Debug.LogError("an error");
        EngineHost.RunFrame();
        Assert.Empty(GUIHost.Labels);
    }
}
