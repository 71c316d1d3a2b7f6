/*
 * Drives the crew battle code through simulated engine frames and checks the camera's zoom, turn
 * and shake over time, the debug launcher that builds a mission from button presses, and the
 * onboarding analytics sent by the battle and its tutorial. Each test first sets up engine state,
 * either with EngineSetup.Fresh or with a StandInServer and GameStart.ToHub, before it creates any
 * objects. Inside a test the order matters: objects are made, then coroutines or buttons are
 * started, then time is advanced with EngineHost, and only then are the results checked. The
 * analytics tests read the events back from the server through OnboardingIds.
 */
using System.Collections.Generic;
using System.Linq;
using CrewBattle;
using UnityEngine;
using Xunit;

public class CrewBattleTests
{
    /// <summary>
    /// Builds a camera tagged MainCamera, which is Unity's tag for the main camera. A tk2dCamera is
    /// added because the zoom test reads its ZoomFactor.
    /// </summary>
    private static Transform MainCamera(Vector3 position)
    {
        var camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<tk2dCamera>();
        camera.transform.position = position;
        return camera.transform;
    }

    private static void AssertNear(Vector3 expected, Vector3 actual)
    {
        // Compares by distance with a 1e-4 tolerance, for positions read partway through a move
        // where the interpolated float may not be exact. End positions are compared exactly
        // instead.
        Assert.True((expected - actual).magnitude < 1e-4f, "expected " + expected + ", got " + actual);
    }

    [Fact]
    public void CameraZoomsAndTurnsOverTimeAndAShakeReturnsItToWhereItWas()
    {
        EngineSetup.Fresh();
        Transform camera = MainCamera(new Vector3(0f, 0f, -10f));
        var scene = new GameObject("CrewBattleScene").AddComponent<CrewBattleScene>();

        // Zoom and turn run together as two coroutines on the scene, each over one second. The
        // zoom goes to factor 2 at (4, 2, -10) and the turn goes to 90 degrees.
        scene.StartCoroutine(CrewBattleCameraTools.ZoomCameraToPoint(camera, new Vector3(4f, 2f, -10f), 2f, 1f));
        scene.StartCoroutine(CrewBattleCameraTools.RotateCameraToAngle(camera, 90f, 1f));
        EngineHost.RunFor(0.5f, 0.25f);
        // Half of the one second has passed, so each value is halfway: x 0→4 and y 0→2 give (2,
        // 1), zoom 1→2 gives 1.5, and the angle 0→90 gives 45. This shows each change is linear in
        // time.
        AssertNear(new Vector3(2f, 1f, -10f), camera.position);
        Assert.Equal(1.5f, camera.GetComponent<tk2dCamera>().ZoomFactor, 4);
        Assert.Equal(45f, camera.rotation.eulerAngles.z, 3);

        // After running past the end, the exact equalities show that the last step lands on the
        // targets rather than just near them.
        EngineHost.RunFor(1f, 0.25f);
        Assert.Equal(new Vector3(4f, 2f, -10f), camera.position);
        Assert.Equal(2f, camera.GetComponent<tk2dCamera>().ZoomFactor);
        Assert.Equal(90f, camera.rotation.eulerAngles.z, 3);

        // The shake starts from the settled position (4, 2, -10). It must move the camera while it
        // runs and put localPosition back exactly once it is done, here within 1.5 seconds.
        scene.StartCoroutine(CrewBattleCameraTools.ShakeCameraForTime(camera, 20f, 0.5f, 1f));
        EngineHost.RunFor(0.5f);
        Assert.NotEqual(4f, camera.localPosition.x);
        EngineHost.RunFor(1f);
        Assert.Equal(new Vector3(4f, 2f, -10f), camera.localPosition);
    }

    [Fact]
    public void ADelayedShakeLeavesTheCameraStillUntilTheDelayIsOver()
    {
        EngineSetup.Fresh();
        Transform camera = MainCamera(new Vector3(0f, 0f, -10f));
        var scene = new GameObject("CrewBattleScene").AddComponent<CrewBattleScene>();

        // The fifth argument, 0.5, holds the shake back: at 0.4 seconds the camera has not moved,
        // at 0.7 it has moved, and by 1.7 it is back where it started.
        scene.StartCoroutine(CrewBattleCameraTools.ShakeCameraForTime(camera, 20f, 0.5f, 1f, 0.5f));
        EngineHost.RunFor(0.4f);
        Assert.Equal(new Vector3(0f, 0f, -10f), camera.localPosition);
        EngineHost.RunFor(0.3f);
        Assert.NotEqual(0f, camera.localPosition.x);
        EngineHost.RunFor(1f);
        Assert.Equal(new Vector3(0f, 0f, -10f), camera.localPosition);
    }

    [Fact]
    public void DebugLauncherSetsUpACrewBattleMissionAndLoadsTheCrewBattleScene()
    {
        using (var server = new StandInServer(0, EngineSetup.Root))
        {
            // After reaching the hub the mission is still inactive; pressing Play in the launcher
            // is what activates it.
            GameStart.ToHub(server);
            Assert.False(User.Instance.MissionData.IsActive);
            new GameObject("DebugPlayCrewBattleWindow").AddComponent<DebugPlayCrewBattleWindow>();

            // A frame is run after each press, so each press is handled in its own GUI pass.
            foreach (string button in new[] { "Add crew member", "Rook", "Vega", "Add crew member", "Play" })
            {
                GUIHost.Press(button);
                EngineHost.RunFrame();
            }

            // Play loads the CrewBattle scene, removes the launcher window and activates the
            // mission with both added crew. Their Id values run from "0" in add order, and each is
            // on a test_assaultling ship, at node 0 with unique id "1".
            Assert.Equal("CrewBattle", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Assert.Null(Object.FindObjectOfType<DebugPlayCrewBattleWindow>());
            MissionData mission = User.Instance.MissionData;
            Assert.True(mission.IsActive);
            Assert.Equal(new[] { "002", "001" }, mission.Ships.GetAllCrew().Select(c => c.ContentId));
            Assert.Equal(new[] { "0", "1" }, mission.Ships.GetAllCrew().Select(c => c.Id));
            Assert.Equal(new[] { "test_assaultling", "test_assaultling" }, mission.Ships.GetAllShips().Select(s => s.CmsId));
            Assert.Equal(0, mission.BountyData.GetCurrentNodeId());
            Assert.Equal("1", mission.BountyData.GetUniqueId());
        }
    }

    [Fact]
    public void DebugLauncherTakesAtMostFourCrewRemovesThePressedRowAndOffersPlayOnlyWithCrew()
    {
        using (var server = new StandInServer(0, EngineSetup.Root))
        {
            GameStart.ToHub(server);
            // The debug console draws its own buttons first.
            EngineHost.RunFrame();
            // Counting the console's buttons first lets the later checks skip them and compare
            // only the launcher's own buttons.
            int console = GUIHost.Buttons.Count;
            new GameObject("DebugPlayCrewBattleWindow").AddComponent<DebugPlayCrewBattleWindow>();
            EngineHost.RunFrame();
            // With no crew the launcher offers only the add button, and no Play button.
            Assert.Equal(new[] { "Add crew member" }, GUIHost.Buttons.Skip(console));

            // Four adds fill the list, then the Rook and Vega buttons are pressed. The null entry
            // runs one more frame without a press, so the last press shows in the drawn buttons.
            foreach (string button in new[] { "Add crew member", "Add crew member", "Add crew member", "Add crew member", "Rook", "Vega", null })
            {
                if (button != null)
                    GUIHost.Press(button);
                EngineHost.RunFrame();
            }
            // There are four rows, each with a name button and a Remove button. At four crew the
            // add button is no longer drawn, and Play shows now that there is crew.
            Assert.Equal(new[] { "Vega", "Remove", "Rook", "Remove", "Rook", "Remove", "Rook", "Remove", "Play" }, GUIHost.Buttons.Skip(console));

            // The first Remove belongs to the top row, the Vega one. Once it is gone, three Rook
            // rows remain and the add button returns because the list is under four.
            GUIHost.Press("Remove");
            EngineHost.RunFrame();
            EngineHost.RunFrame();
            Assert.Equal(new[] { "Rook", "Remove", "Rook", "Remove", "Rook", "Remove", "Add crew member", "Play" }, GUIHost.Buttons.Skip(console));
        }
    }

    // The crew battle scene as the engine holds it: the battle, its tutorial and the analytics.
    private static void BuildCrewBattle()
    {
        // Registered as the builder for the CrewBattle scene, so a load of that scene creates
        // these three objects.
        new GameObject("CrewBattleScene").AddComponent<CrewBattleScene>();
        new GameObject("TutorialController").AddComponent<TutorialController>();
        new GameObject("Analytics").AddComponent<BountyCrewBattleSceneAnalyicsComponent>();
    }

    private static List<string> OnboardingIds(StandInServer server, int count)
    {
        // Picks the onboarding ids, in arrival order, out of every analytics event the server has
        // received. Events that are not progress events of type onboarding are skipped.
        System.Func<List<string>> ids = () => server.AnalyticsReceived.ToList()
            .Where(e => (string)e.Value["event"] == "progress" && (string)e.Value["properties"]["type"] == "onboarding")
            .Select(e => (string)e.Value["properties"]["id"]).ToList();
        // Waits for the expected count, then runs half a second more, so any extra event sent
        // afterwards would also be caught and fail the equality.
        EngineSetup.RunUntil(() => ids().Count >= count);
        EngineHost.RunFor(0.5f);
        return ids();
    }

    [Fact]
    public void OnboardingSendsTheStartThePromptAndTheEndInOrder()
    {
        using (var server = new StandInServer(0, EngineSetup.Root))
        {
            GameStart.ToHub(server);
            // The builder must be registered before the load, so the scene comes up with the
            // battle, tutorial and analytics objects.
            EngineHost.RegisterScene("CrewBattle", BuildCrewBattle);
            BountyStars.SceneManager.LoadScene(BountyStars.SceneManager.SceneName.CrewBattle, BountyStars.SceneManager.SceneName.Bootstrap);
            EngineHost.RunFrame();

            // Loading sends 013a, continuing the first prompt sends 013b, and ending the battle
            // sends 013h.
            Object.FindObjectOfType<TutorialController>().PromptContinued(0);
            Object.FindObjectOfType<CrewBattleScene>().EndBattle();

            Assert.Equal(new[] { "013a_battle_loads_in", "013b_take_that_suckers", "013h_player_dismisses_victory_popup" }, OnboardingIds(server, 3));
        }
    }

    [Fact]
    public void ContinuedAndClosedPromptsTakeTheNextIdEachAndPromptsPastTheLastSendNothing()
    {
        using (var server = new StandInServer(0, EngineSetup.Root))
        {
            GameStart.ToHub(server);
            EngineHost.RegisterScene("CrewBattle", BuildCrewBattle);
            BountyStars.SceneManager.LoadScene(BountyStars.SceneManager.SceneName.CrewBattle, BountyStars.SceneManager.SceneName.Bootstrap);
            EngineHost.RunFrame();

            var tutorial = Object.FindObjectOfType<TutorialController>();
            // Closed and continued calls each take the next id whatever the page index, so the
            // first six calls send 013b to 013g in order. The last two calls, PromptContinued(2)
            // and PromptClosed, come after 013g and send nothing. The battle end therefore still
            // gives 013h as the eighth event.
            tutorial.PromptClosed();
            tutorial.PromptContinued(0);
            tutorial.PromptContinued(1);
            tutorial.PromptClosed();
            tutorial.PromptContinued(0);
            tutorial.PromptContinued(1);
            tutorial.PromptContinued(2);
            tutorial.PromptClosed();
            Object.FindObjectOfType<CrewBattleScene>().EndBattle();

            Assert.Equal(new[]
            {
                "013a_battle_loads_in", "013b_take_that_suckers", "013c_player_selects_ability", "013d_player_taps_the_target",
                "013e_trigger_finger_will_do_extra_damage_now", "013f_trigger_finger", "013g_on_the_ropes", "013h_player_dismisses_victory_popup"
            }, OnboardingIds(server, 8));
        }
    }
}
