/*
 * Runs the space battle code under xUnit inside a simulated engine host. Each test first resets
 * the engine with EngineSetup.Fresh. It then builds its scene objects by hand, advances time with
 * EngineHost.RunFrame or RunFor, and asserts on positions, colours, text, sounds and sent events.
 * Shared helpers load the shipped cms_data.json, rewrite the first battle blueprint's victory
 * condition and waves, and assemble a battle from a world, wave system, UI, warning and counter.
 * Private serialized fields are written and read through reflection, so components hold their
 * scene data before they wake. Tests that need the hub start from the Bootstrap scene with a local
 * server, whose received analytics are then read back.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using CMS;
using Newtonsoft.Json.Linq;
using SpaceBattle;
using TMPro;
using UnityEngine;
using Xunit;

public class SpaceBattleTests
{
    /// <summary>
    /// Default distance, in world units, within which two vectors count as equal. The portal checks
    /// pass a looser 0.75 because the portals of one wave spread around a centre.
    /// </summary>
    private const float Tolerance = 1e-3f;

    #region Helpers

    /// <summary>
    /// Compares by the length of the difference vector, so small errors on several axes add up
    /// against one tolerance. The failure message concatenates each float, printing every component
    /// at full precision.
    /// </summary>
    private static void AssertClose(Vector3 expected, Vector3 actual, float tolerance = Tolerance)
    {
        Assert.True((expected - actual).magnitude < tolerance, "expected " + expected.x + "," + expected.y + "," + expected.z + " got " + actual.x + "," + actual.y + "," + actual.z);
    }

    private static void AssertClose(Color expected, Color actual)
    {
        // Each channel must match to two decimal places, so a colour built from byte fractions
        // such as 80/255 still compares equal to what a material returns.
        Assert.Equal(expected.r, actual.r, 2);
        Assert.Equal(expected.g, actual.g, 2);
        Assert.Equal(expected.b, actual.b, 2);
        Assert.Equal(expected.a, actual.a, 2);
    }

    // What the scene's serialized data would hold in a private field, and reading one back.
    private static void SetSerialized(object target, string field, object value)
    {
        // GetField with Instance and NonPublic finds only fields declared on the runtime type
        // itself. A misspelt name, or a field declared on a base class, returns null and the
        // SetValue call then throws.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }

    private static T Private<T>(object target, string field)
    {
        // The cast is checked only at run time, so T must be the field's exact type. Unboxing a
        // value type such as ProjectileSettings to anything else throws InvalidCastException.
        return (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
    }

    private static GameObject Child(GameObject parent, string name)
    {
        var child = new GameObject(name);
        // SetParent keeps the world position by default. Because a new object sits at the origin,
        // the child lands on the parent's origin only when the parent is at the origin too, as
        // every caller here is.
        child.transform.SetParent(parent.transform);
        return child;
    }

    // Scene objects whose serialized fields must be in place before they wake.
    private static GameObject Inactive(string name)
    {
        var go = new GameObject(name);
        // Deactivating before any component is added means Awake and OnEnable of the added
        // components wait until the caller's SetActive(true). That gives the caller time to fill
        // in their fields first.
        go.SetActive(false);
        return go;
    }

    private static Dictionary<string, object> Shipped()
    {
        // Each call reads and parses the file afresh, so a caller may edit the returned tree
        // without affecting later tests.
        string path = Path.Combine(EngineSetup.Root, "src", "StreamingAssets", "cms_data.json");
        // MiniJSON yields nested Dictionary<string, object> and List<object>, with whole numbers
        // as long. This is why the wave helpers pass long values such as 2L.
        return (Dictionary<string, object>)MiniJSON.Json.Deserialize(File.ReadAllText(path));
    }

    private static void LoadStrings()
    {
        // The completion callback does nothing. Tests that read localised text, such as the intel
        // line, call this before building their objects.
        LocalisedStrings.LoadStrings(MainController.Instance, strings => { });
    }

    private static Camera MainCamera()
    {
        // The MainCamera tag lets Camera.main find this camera. Placing it at z −10 puts it in
        // front of the battle plane at z 0.
        var go = new GameObject("Main Camera") { tag = "MainCamera" };
        go.transform.position = new Vector3(0f, 0f, -10f);
        return go.AddComponent<Camera>();
    }

    /// <summary>The shipped content with the first blueprint's victory condition and waves replaced.</summary>
    private static ShipBattleBlueprint Blueprint(string victoryCondition, params Dictionary<string, object>[] waves)
    {
        // Only the first entry of shipbattle_blueprints is rewritten. CMSData is then built from
        // the edited tree, and the blueprint is looked up by that entry's id, so the returned
        // blueprint carries the replaced waves.
        var data = Shipped();
        var blueprint = (Dictionary<string, object>)((List<object>)data["shipbattle_blueprints"])[0];
        blueprint["victory_condition"] = victoryCondition;
        // Cast then ToList gives waves the same List<object> shape that the parsed content uses
        // elsewhere.
        blueprint["waves"] = waves.Cast<object>().ToList();
        return new CMSData(data).ShipBattleBlueprintsData[(string)blueprint["id"]];
    }

    private static Dictionary<string, object> Count(long n)
    {
        // Equal min and max make a fixed count, so Count(2) means exactly two and never a range.
        return new Dictionary<string, object> { { "min", n }, { "max", n } };
    }

    /// <summary>A wave entry of one condition; extra holds the condition's own fields, name then value.</summary>
    private static Dictionary<string, object> Wave(string condition, long waveId, long enemies, string distance, string direction, params object[] extra)
    {
        // Every wave entry gets an id, a spawn count, a distance name and a direction name.
        // Entries that share an id are grouped into one wave, as the wave id test shows.
        var fields = new Dictionary<string, object>
        {
            { "wave_id", waveId },
            { "spawn_enemies", Count(enemies) },
            { "spawn_distance", distance },
            { "spawn_direction", direction }
        };
        // extra is read in pairs, name then value. For example, ("percent", 50L) sets
        // fields["percent"] = 50, and an odd-length extra throws on the missing value.
        for (int i = 0; i < extra.Length; i += 2)
            fields[(string)extra[i]] = extra[i + 1];
        // The key is the condition name plus _struct, for example destroy_all_ships_struct, so
        // each entry holds one condition.
        return new Dictionary<string, object> { { condition + "_struct", fields } };
    }

    /// <summary>
    /// Holds the pieces NewBattle builds that tests inspect afterwards. The warning text and the
    /// game logic are reachable only through the wave system.
    /// </summary>
    private class Battle
    {
        public GameWorld World;
        public WaveSystem Waves;
        public SpaceBattleUI UI;
        public TopCounter Counter;
        public Camera Camera;
    }

    /// <summary>A battle scene: camera, world with the portal prefab and the mothership at the origin facing up, UI, warning and counter.</summary>
    private static Battle NewBattle(ShipBattleBlueprint blueprint, params EnemyShip[] generated)
    {
        var battle = new Battle { Camera = MainCamera() };
        battle.World = new GameObject("World").AddComponent<GameWorld>();
        // Init with the blueprint runs before the portal prefab is set and before the mothership
        // is added to the player list.
        battle.World.Init(blueprint);
        // The portal carries a particle system plus a Sparks child with another. It is registered
        // under SpaceBattle/Portal and also set on the world's settings, so both lookups reach the
        // same object.
        var portal = new GameObject("Portal");
        portal.AddComponent<ParticleSystem>();
        Child(portal, "Sparks").AddComponent<ParticleSystem>();
        EngineHost.RegisterPrefab("SpaceBattle/Portal", portal);
        battle.World.GetShipBattleSettings().Prefabs.PortalPrefab = portal;
        // A bare view ship at the origin with identity rotation. Its up axis is +y, which the wave
        // tests treat as Infront, with Behind at −y, Right at +x and Left at −x.
        battle.World.PlayerShips.Ships.Add(new GameObject("Mothership").AddComponent<SpaceBattleViewShip>());

        battle.UI = new GameObject("UI").AddComponent<SpaceBattleUI>();
        battle.UI.GoButton = Child(battle.UI.gameObject, "Go").AddComponent<tk2dUIItem>();
        var warning = new GameObject("Warning").AddComponent<WarningText>();
        warning.Text = Child(warning.gameObject, "Text").AddComponent<TextMeshPro>();
        battle.Counter = new GameObject("TopCounter").AddComponent<TopCounter>();
        battle.Counter.Text = Child(battle.Counter.gameObject, "Text").AddComponent<TextMeshPro>();

        // The wave system is created before the logic so the director can hold it. Its Init comes
        // last, taking the blueprint's waves, the generated enemies as a list, the warning and the
        // counter.
        battle.Waves = new WaveSystem();
        var logic = new SpaceBattleGameLogic(battle.World, new GameDirector(battle.World, battle.Waves), battle.UI);
        battle.Waves.Init(logic, blueprint.Waves, generated.ToList(), warning, battle.Counter);
        // One frame lets the new components run their first update before the test acts.
        EngineHost.RunFrame();
        return battle;
    }

    private static void AssertPortals(WaveSystem waves, Vector3 around, int count)
    {
        // Checks the portal count, then that each spawn point lies within 0.75 of the expected
        // centre and that each portal's effect stands exactly on its spawn point.
        Assert.Equal(count, waves.GetPortalsList().Count);
        foreach (WaveSystem.Portal portal in waves.GetPortalsList())
        {
            AssertClose(around, portal.SpawnPosition, 0.75f);
            AssertClose(portal.SpawnPosition, portal.Effect.transform.position);
        }
    }

    private static void StartGame()
    {
        // Registers the Bootstrap builder, loads that scene and steps frames until the active
        // scene is named Hub.
        EngineHost.RegisterScene("Bootstrap", EngineData.BuildBootstrap);
        UnityEngine.SceneManagement.SceneManager.LoadScene("Bootstrap");
        EngineSetup.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Hub");
    }

    #endregion

    #region Jobs

    [Fact]
    public void WavesOfEachConditionComeThroughPortalsAroundTheMothershipUntilNoneAreLeft()
    {
        EngineSetup.Fresh();
        LoadStrings();
        var blueprint = Blueprint("Waves",
            Wave("destroy_all_ships", 1, 2, "Medium", "Infront"),
            Wave("destroy_the_targets", 2, 1, "Long", "Right", "spawn_targets", Count(1)),
            Wave("destroy_x_number_of_ships", 3, 1, "Short", "Left", "ships_to_destroy", 2L),
            Wave("destroy_percent_of_ships", 4, 2, "Medium", "Behind", "percent", 50L),
            Wave("survive_x_number_of_turns", 5, 1, "Long", "Infront", "turns_to_survive", 2L));
        // Two generated enemies, one of them a target. The five waves open 2, 1 + 1 target, 1, 2
        // and 1 portals, 8 in all, which the closing assertion expects as active ships.
        var battle = NewBattle(blueprint, new EnemyShip(), new EnemyShip { IsTarget = true });
        WaveSystem waves = battle.Waves;
        Assert.Equal(5, waves.TotalWaves);
        // Only the second wave spawns targets, and just one.
        Assert.Equal(1, waves.TotalTargetsInFutureWaves);

        // No enemy is left, so the first wave comes in front of the mothership, facing it.
        Assert.False(waves.TrySpawnWaves());
        // Medium in front places both portals about 5 units up the y axis from the mothership at
        // the origin.
        AssertPortals(waves, new Vector3(0f, 5f, 0f), 2);
        Assert.Equal(1, waves.WaveIndex);
        // A second call while portals are still open neither adds portals nor moves to the next
        // wave.
        Assert.False(waves.TrySpawnWaves());
        Assert.Equal(2, waves.GetPortalsList().Count);
        // Releasing the ships empties the portal list. Each ship arrives facing down, back toward
        // the mothership.
        waves.TrySpawnShipsFromPortals();
        Assert.False(waves.AreTherePortals());
        Assert.Equal(2, battle.World.EnemyShips.CalcActiveCount());
        AssertClose(Vector3.down, battle.World.EnemyShips.Ships[0].transform.up);
        EngineHost.RunFor(1.6f);
        Assert.Equal("Wave 2/6", battle.Counter.Text.text);

        // No target lives, so the targets' wave comes far to the right, and the camera takes it in.
        Assert.False(waves.TrySpawnWaves());
        // Long to the Right puts the portals about 10 units along +x. Of the two portals, exactly
        // one carries the target ship.
        AssertPortals(waves, new Vector3(10f, 0f, 0f), 2);
        Assert.Single(waves.GetPortalsList(), p => p.SpawnShip.IsTarget);
        // After 0.6 s the first portal's spawn point must project inside the 0 to 1 viewport
        // square of the main camera.
        EngineHost.RunFor(0.6f);
        Vector3 inView = battle.Camera.WorldToViewportPoint(waves.GetPortalsList()[0].SpawnPosition);
        Assert.InRange(inView.x, 0f, 1f);
        Assert.InRange(inView.y, 0f, 1f);
        waves.TrySpawnShipsFromPortals();

        // Two ships of the wave destroyed bring the next one, close on the left.
        Assert.False(waves.TrySpawnWaves());
        Assert.False(waves.AreTherePortals());
        waves.DestroyedEnemyShipsInCurrentWave = 2;
        Assert.False(waves.TrySpawnWaves());
        // Short Left lands at x = −10/3, the shortest of the three distances.
        AssertPortals(waves, new Vector3(-10f / 3f, 0f, 0f), 1);
        waves.TrySpawnShipsFromPortals();

        // Half of that wave's one ship destroyed brings the next one behind.
        waves.DestroyedEnemyShipsInCurrentWave = 1;
        // Fifty percent of a one-ship wave is met by one destroyed ship. Medium behind then lands
        // at (0, −5, 0).
        Assert.False(waves.TrySpawnWaves());
        AssertPortals(waves, new Vector3(0f, -5f, 0f), 2);
        waves.TrySpawnShipsFromPortals();

        // The last comes once two turns have passed.
        Assert.False(waves.TrySpawnWaves());
        Assert.False(waves.AreTherePortals());
        // The test takes each Go click as one turn, so two clicks meet turns_to_survive 2.
        battle.UI.GoButton.Click();
        battle.UI.GoButton.Click();
        Assert.False(waves.TrySpawnWaves());
        // Long in front puts the fifth wave's portal at (0, 10, 0).
        AssertPortals(waves, new Vector3(0f, 10f, 0f), 1);
        Assert.Equal(5, waves.WaveIndex);
        // Wave index 5 equals TotalWaves, so no waves remain.
        Assert.False(waves.AreThereMoreWaves());
        waves.TrySpawnShipsFromPortals();
        // With every wave out and its portals emptied, TrySpawnWaves now returns true.
        Assert.True(waves.TrySpawnWaves());
        Assert.Equal(8, battle.World.EnemyShips.CalcActiveCount());
    }

    [Fact]
    public void AShotFliesAlongItsHeadingFadesPastItsRangeAndAFreezeRayDoesNoDamage()
    {
        EngineSetup.Fresh();
        // Speed 3 gives 0.6 units per 0.2 s of flight.
        var settings = new ProjectileSettings { Speed = 3f, Damage = 5f };
        var origin = new Projectile.LaserChain { LaserChainState = AbilitySystem.LaserChainState.Origin };
        GameObject trail;
        Projectile shot = NewProjectile(out trail);
        // Rotating −90° about z turns the shot's up axis to +x. The shot travels along its up
        // axis, so after 0.2 s it sits at (0.6, 0, 0).
        shot.transform.rotation = Quaternion.Euler(0f, 0f, -90f);
        shot.Init(settings, 1f, false, false, origin);
        ParticleSystem particles = trail.GetComponent<ParticleSystem>();

        EngineHost.RunFor(0.2f);
        AssertClose(new Vector3(0.6f, 0f, 0f), shot.transform.position);
        // With the third Init argument false, the tint is the playerColor field, green. When that
        // argument is true, enemyColor is used instead.
        AssertClose(Color.green, trail.GetComponent<ParticleSystemRenderer>().material.GetColor("_TintColor"));
        Assert.True(particles.loop);

        // By 0.4 s the trail has stopped looping. Its emission rate is now a curve falling from 1
        // at time 0 to 0 at time 1, scaled by 32, so the trail thins out.
        EngineHost.RunFor(0.2f);
        Assert.False(particles.loop);
        Assert.Equal(32f, particles.emission.rate.curveMultiplier);
        Assert.Equal(new[] { 0f, 1f }, particles.emission.rate.curve.keys.Select(k => k.time));
        Assert.Equal(new[] { 1f, 0f }, particles.emission.rate.curve.keys.Select(k => k.value));
        // At 1.3 s the shot still exists. By 1.5 s it is destroyed, while its trail survives
        // detached, with no parent.
        EngineHost.RunFor(0.9f);
        Assert.True(shot);
        EngineHost.RunFor(0.2f);
        Assert.False(shot);
        Assert.True(trail);
        Assert.Null(trail.transform.parent);

        Projectile freeze = NewProjectile(out trail);
        // The fourth argument true makes a freeze ray with impact type FreezeRay.
        freeze.Init(settings, 1f, false, true, origin);
        Assert.Equal(SpaceBattleViewShip.DamageImpactType.FreezeRay, freeze.GetDamageImpactType());
        // The projectile's stored settings report damage 0 while the caller's settings still
        // report 5, so the freeze ray does not share the caller's object.
        Assert.Equal(0f, Private<ProjectileSettings>(freeze, "_settings").Damage);
        Assert.Equal(5f, settings.Damage);
        // A freeze ray's trail takes the light blue made from 80, 200 and 255 over 255.
        AssertClose(new Color(80f / 255f, 200f / 255f, 1f, 1f), trail.GetComponent<ParticleSystemRenderer>().material.GetColor("_TintColor"));
        EngineHost.RunFor(0.2f);
        // Unrotated, the shot's up axis is +y, so 0.2 s at speed 3 lands it at (0, 0.6, 0).
        AssertClose(new Vector3(0f, 0.6f, 0f), freeze.transform.position);
    }

    private static Projectile NewProjectile(out GameObject trail)
    {
        var go = new GameObject("Shot");
        var shot = go.AddComponent<Projectile>();
        trail = Child(go, "Trail");
        // ParticleSystem, playerColor and enemyColor are private serialized fields, so they are
        // set by reflection. Player green and enemy black make the chosen side easy to tell apart.
        SetSerialized(shot, "ParticleSystem", trail.AddComponent<ParticleSystem>());
        // The additive particle shader exposes the _TintColor property that the tint checks read.
        trail.AddComponent<ParticleSystemRenderer>().material = new Material(Shader.Find("Particles/Additive"));
        SetSerialized(shot, "playerColor", Color.green);
        SetSerialized(shot, "enemyColor", Color.black);
        return shot;
    }

    [Fact]
    public void TheScanMarksEnemiesAsItsLinePassesKeepsTheTargetsMarkAndClearRemovesIt()
    {
        EngineSetup.Fresh();
        Camera camera = MainCamera();
        var world = new GameObject("World").AddComponent<GameWorld>();
        // Three enemies lie on a diagonal from top left (−3, 4) through the target at the origin
        // to bottom right (3, −4).
        SpaceBattleViewShip top = world.SpawnNewEnemyShip(new EnemyShip(), new Vector3(-3f, 4f, 0f), Quaternion.identity);
        world.SpawnNewEnemyShip(new EnemyShip { IsTarget = true }, Vector3.zero, Quaternion.identity);
        world.SpawnNewEnemyShip(new EnemyShip(), new Vector3(3f, -4f, 0f), Quaternion.identity);
        var marker = new GameObject("Target");
        marker.AddComponent<tk2dSprite>();
        Child(marker, "Label").AddComponent<TextMeshPro>();
        EngineHost.RegisterPrefab("SpaceBattle/Target", marker);
        var scan = new GameObject("Scan").AddComponent<ScanController>();
        scan.UICamera = camera;
        scan.World = world;
        scan.Mask = new GameObject("Mask").AddComponent<tk2dUIMask>();
        scan.Target = marker;
        scan.Scanline = new GameObject("Scanline").AddComponent<tk2dSprite>();
        // Clearing and waiting 0.3 s first makes the scan start from the cleared state.
        scan.Clear();
        EngineHost.RunFor(0.3f);

        // After 0.1 s only the top ship, at y 4, is marked. Marks are appended in the order the
        // line reaches the ships, top to bottom.
        scan.Scan();
        EngineHost.RunFor(0.1f);
        List<TargetClip> marks = Private<List<TargetClip>>(scan, "_targets");
        Assert.Single(marks);
        AssertClose(top.transform.position, marks[0].transform.position);

        EngineHost.RunFor(0.4f);
        // By 0.5 s all three ships are marked. Only the middle one, the target, is special, with a
        // visible label and a sprite scale between 0.5 and 0.55.
        Assert.Equal(3, marks.Count);
        Assert.Equal(new[] { false, true, false }, marks.Select(m => m.IsSpecial()));
        Assert.True(marks[1].GetComponentInChildren<TextMeshPro>(), "the target's label shows");
        Assert.InRange(marks[1].GetComponent<tk2dSprite>().scale.x, 0.5f, 0.55f);

        // After 1.5 s more, the plain marks have been destroyed while the target's mark remains.
        EngineHost.RunFor(1.5f);
        Assert.Equal(new[] { false, true, false }, marks.Select(m => (bool)m));

        // Clear removes the remaining mark within 0.3 s and leaves the mask at full height, with y
        // scale 1.
        scan.Clear();
        EngineHost.RunFor(0.3f);
        Assert.DoesNotContain(marks, m => m);
        Assert.Equal(1f, scan.Mask.transform.localScale.y);
    }

    [Fact]
    public void TheRewardPanelCountsCreditsUpThenATapCallsBack()
    {
        EngineSetup.Fresh();
        LoadStrings();
        var go = Inactive("RewardPanel");
        var panel = go.AddComponent<RewardPanel>();
        panel.SalvagedCredits = Child(go, "Salvaged").AddComponent<TextMeshPro>();
        panel.NewCredits = Child(go, "New").AddComponent<TextMeshPro>();
        panel.Intel = Child(go, "Intel").AddComponent<TextMeshPro>();
        panel.TapText = Child(go, "Tap").AddComponent<TapToSelectAShip>();
        panel.VictoryClip = new AudioClip { name = "victory" };
        panel.CurrencyGainClip = new AudioClip { name = "coin" };
        // The panel wakes with no values set, so it shows 0 and keeps the tap prompt hidden.
        go.SetActive(true);
        Assert.Equal("0", panel.SalvagedCredits.text);
        Assert.False(panel.TapText.gameObject.activeSelf);

        // Values are set before StartProcedure. The intel line appears at once, formatted from the
        // localised strings as Intel: 3.
        panel.SetSalvagedCredits(120);
        panel.SetNewCredits(45);
        panel.SetIntel(3);
        int taps = 0;
        panel.StartProcedure(() => taps++);
        Assert.Equal("Intel: 3", panel.Intel.text);

        // After 1 s the salvaged count is part way to 120 while new credits are still 0, so the
        // two count up one after the other.
        EngineHost.RunFor(1f);
        Assert.InRange(int.Parse(panel.SalvagedCredits.text), 1, 119);
        Assert.Equal("0", panel.NewCredits.text);
        // A touch during the count does not call back.
        IT_Gesture.TouchDown(Vector2.zero);
        Assert.Equal(0, taps);

        // By 3.5 s both totals are complete and the prompt shows. A touch and a mouse press each
        // call back once, so taps reaches 2.
        EngineHost.RunFor(2.5f);
        Assert.Equal("120", panel.SalvagedCredits.text);
        Assert.Equal("45", panel.NewCredits.text);
        Assert.True(panel.TapText.gameObject.activeSelf);
        IT_Gesture.TouchDown(Vector2.zero);
        IT_Gesture.Mouse1Down(Vector2.zero);
        Assert.Equal(2, taps);
        // Collects the clips played by every AudioSource under AudioLib, in order. The coin sound
        // must come first, and victory must play at some point.
        List<string> played = AudioLib.Instance.GetComponentsInChildren<AudioSource>().SelectMany(source => source.Played).Select(p => p.Key.name).ToList();
        Assert.Equal("coin", played[0]);
        Assert.Contains("victory", played);
    }

    [Fact]
    public void TheLauncherSetsUpTheChosenShipsAndCrewAndLoadsTheBattle()
    {
        // The server lives for the whole test and is disposed when the using block ends.
        using (var server = new StandInServer(0, EngineSetup.Root))
        {
            EngineSetup.Fresh(server);
            StartGame();
            // Registered after the hub has loaded, so Play can load a Battle scene that holds a
            // BattleScene component.
            EngineHost.RegisterScene("Battle", () => new GameObject("BattleScene").AddComponent<BattleScene>());
            new GameObject("Launcher").AddComponent<DebugPlayShipBattleWindow>();
            EngineHost.RunFrame();

            // The presses run in order with one frame after each. Afterwards, the buttons from the
            // first test_assaultling on show two rows, each a ship model, a crew id and Remove,
            // followed by Add ship and Play.
            foreach (string button in new[] { "Add ship", "001", "002", "test_assaultling", "test_assaultling", "Add ship" })
            {
                GUIHost.Press(button);
                EngineHost.RunFrame();
            }
            EngineHost.RunFrame();
            Assert.Equal(new[] { "test_assaultling", "002", "Remove", "test_assaultling", "001", "Remove", "Add ship", "Play" }, GUIHost.Buttons.SkipWhile(b => b != "test_assaultling"));
            Assert.Contains("boost", GUIHost.Labels);
            GUIHost.Press("Play");
            EngineHost.RunFrame();

            Assert.Equal("Battle", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Assert.NotNull(Object.FindObjectOfType<BattleScene>());
            // The first ship becomes the mothership with crew 002, and the second becomes Ship1
            // with crew 001. The mission starts at node 0 with unique id 1, a ShipBattle start
            // node and bounty node −1.
            MissionData mission = User.Instance.MissionData;
            Assert.True(mission.IsActive);
            Assert.Equal(new[] { true, false }, mission.Ships.GetAllShips().Select(s => s.IsMothership));
            Assert.All(mission.Ships.GetAllShips(), s => Assert.Equal("test_assaultling", s.CmsId));
            Assert.Equal(new[] { "002", "001" }, mission.Ships.GetAllCrew().Select(c => c.ContentId));
            Assert.Equal(new[] { BountyStars.Api.State.Bounties.BountyCrewPosition.Mothership, BountyStars.Api.State.Bounties.BountyCrewPosition.Ship1 }, mission.Ships.GetShipStatus().Keys);
            Assert.Equal(0, mission.BountyData.GetCurrentNodeId());
            Assert.Equal("1", mission.BountyData.GetUniqueId());
            Assert.Equal(CMS.Events.EventType.ShipBattle, mission.StarMapData.GetNode(mission.StarMapData.GetStartNodeId()).EventType);
            Assert.Equal(-1, mission.StarMapData.GetBountyNodeId());
            Assert.NotNull(mission.BountyProfile);
        }
    }

    [Fact]
    public void OnboardingProgressIsSentInOrderAsPromptsEndAndTheFirstTurnIsTaken()
    {
        using (var server = new StandInServer(0, EngineSetup.Root))
        {
            EngineSetup.Fresh(server);
            StartGame();
            new GameObject("BattleScene").AddComponent<BattleScene>();
            var tutorial = new GameObject("Tutorial").AddComponent<TutorialController>();
            var ui = new GameObject("UI").AddComponent<SpaceBattleUI>();
            ui.GoButton = Child(ui.gameObject, "Go").AddComponent<tk2dUIItem>();
            new GameObject("Analytics").AddComponent<BountyShipBattleSceneAnalyticsComponent>();
            EngineHost.RunFrame();

            // Calls run in a player's order: continue the first prompt, close it, press Go twice,
            // then continue prompts 0 to 4.
            tutorial.PromptContinued(0);
            tutorial.PromptClosed();
            ui.GoButton.Click();
            ui.GoButton.Click();
            for (int i = 0; i < 5; i++)
                tutorial.PromptContinued(i);

            var expected = new[]
            {
                "012a_battle_loads_in",
                "012b_i_kitted_out_our_ships_with_extra_firepower",
                "012c_now_seems_like_a_pretty_good_time",
                "012k_player_taps_'go'",
                "012d_player_selects_mothership",
                "012e_player_activates_ability",
                "012j_drag_to_position",
                "012l_enemy_ship_breached"
            };
            // Keeps the ids of progress events starting with 012 from everything the server
            // received, in arrival order.
            System.Func<List<string>> sent = () => server.AnalyticsReceived.ToList()
                .Where(e => (string)e.Value["event"] == "progress" && ((string)e.Value["properties"]["id"]).StartsWith("012"))
                .Select(e => (string)e.Value["properties"]["id"]).ToList();
            // Waits for at least eight such events, then requires the exact list, so any extra or
            // reordered event fails.
            EngineSetup.RunUntil(() => sent().Count >= expected.Length);
            Assert.Equal(expected, sent());
        }
    }

    #endregion

    #region Wave rules

    [Fact]
    public void EntriesSharingAWaveIdComeTogetherAsOneWave()
    {
        EngineSetup.Fresh();
        // Ids 1, 1 and 2 make two waves. Wave 1 opens all three of its portals: two Medium in
        // front near (0, 5) and one Long behind near (0, −10).
        var blueprint = Blueprint("DestroyAllShips",
            Wave("destroy_all_ships", 1, 2, "Medium", "Infront"),
            Wave("destroy_all_ships", 1, 1, "Long", "Behind"),
            Wave("destroy_all_ships", 2, 1, "Short", "Left"));
        var battle = NewBattle(blueprint, new EnemyShip());
        Assert.Equal(2, battle.Waves.TotalWaves);

        Assert.False(battle.Waves.TrySpawnWaves());
        Assert.Equal(1, battle.Waves.WaveIndex);
        Assert.Equal(2, battle.Waves.GetPortalsList().Count(p => (p.SpawnPosition - new Vector3(0f, 5f, 0f)).magnitude < 0.75f));
        Assert.Equal(1, battle.Waves.GetPortalsList().Count(p => (p.SpawnPosition - new Vector3(0f, -10f, 0f)).magnitude < 0.75f));
        Assert.Equal(3, battle.Waves.GetPortalsList().Count);
        Assert.True(battle.Waves.AreThereMoreWaves());
        EngineHost.RunFor(1.6f);
        // In a DestroyAllShips battle the counter text is still null after 1.6 s, whereas the
        // Waves battle shows a wave count.
        Assert.Null(battle.Counter.Text.text);
    }

    [Fact]
    public void AnUnsetDistanceAndDirectionPickOneOfTheRealOnes()
    {
        EngineSetup.Fresh();
        var blueprint = Blueprint("DestroyAllShips", Wave("destroy_all_ships", 1, 1, "Random", "Random"));
        for (int seed = 0; seed < 8; seed++)
        {
            // Seeding Unity's generator makes each of the eight runs repeatable.
            Random.seed = seed;
            var battle = NewBattle(blueprint, new EnemyShip());
            battle.Waves.TrySpawnWaves();
            Vector3 at = battle.Waves.GetPortalsList()[0].SpawnPosition;
            // The distance must be Short 10/3, Medium 5 or Long 10, and the point must lie on an
            // axis, as every named direction does.
            Assert.Contains(new[] { 10f / 3f, 5f, 10f }, d => Mathf.Abs(at.magnitude - d) < 0.2f);
            Assert.True(Mathf.Abs(at.x) < 0.2f || Mathf.Abs(at.y) < 0.2f);
        }
    }

    [Fact]
    public void ATargetWaveWaitsWhileATargetLivesAndTheNextWaveWaitsForPortals()
    {
        EngineSetup.Fresh();
        var blueprint = Blueprint("DestroyTargets",
            Wave("destroy_the_targets", 1, 0, "Short", "Right", "spawn_targets", Count(1)),
            Wave("destroy_the_targets", 2, 0, "Short", "Left", "spawn_targets", Count(1)));
        var battle = NewBattle(blueprint, new EnemyShip { IsTarget = true });
        // Two waves of one target each give two targets in future waves.
        Assert.Equal(2, battle.Waves.TotalTargetsInFutureWaves);

        // The first wave opens a single target portal. Neither that open portal nor its living
        // target lets wave two come.
        battle.Waves.TrySpawnWaves();
        Assert.True(battle.Waves.AreTherePortalsWithTargets());
        Assert.False(battle.Waves.TrySpawnWaves());
        Assert.Single(battle.Waves.GetPortalsList());
        battle.Waves.TrySpawnShipsFromPortals();
        Assert.False(battle.Waves.TrySpawnWaves());
        Assert.False(battle.Waves.AreTherePortals());

        // Once the target is destroyed, wave two comes Short Left at (−10/3, 0, 0), and no later
        // wave holds targets.
        Object.Destroy(battle.World.EnemyShips.Ships[0].gameObject);
        battle.Waves.TrySpawnWaves();
        AssertPortals(battle.Waves, new Vector3(-10f / 3f, 0f, 0f), 1);
        Assert.False(battle.Waves.AreThereMoreWavesWithTargets());
    }

    [Fact]
    public void SpawnNextWaveBringsTheNextWaveWithItsTargets()
    {
        EngineSetup.Fresh();
        var blueprint = Blueprint("DestroyTargets", Wave("destroy_the_targets", 1, 1, "Medium", "Right", "spawn_targets", Count(2)));
        var battle = NewBattle(blueprint, new EnemyShip(), new EnemyShip { IsTarget = true });

        // SpawnNextWave opens the wave at once: one enemy plus two targets make three portals,
        // leaving no waves.
        battle.Waves.SpawnNextWave();
        Assert.Equal(3, battle.Waves.GetPortalsList().Count);
        Assert.Equal(2, battle.Waves.GetPortalsList().Count(p => p.SpawnShip.IsTarget));
        Assert.False(battle.Waves.AreThereMoreWaves());
    }

    #endregion

    #region Component rules

    [Fact]
    public void AShotsTintFollowsItsSideAndEveryLinkOfALaserChainIsWhite()
    {
        EngineSetup.Fresh();
        GameObject trail;
        // The third argument true picks enemyColor, black.
        NewProjectile(out trail).Init(new ProjectileSettings(), 1f, true, false, new Projectile.LaserChain { LaserChainState = AbilitySystem.LaserChainState.Origin });
        AssertClose(Color.black, trail.GetComponent<ParticleSystemRenderer>().material.GetColor("_TintColor"));

        // With chain state Link the tint is white, even though the enemy and freeze flags are both
        // set.
        NewProjectile(out trail).Init(new ProjectileSettings(), 1f, true, true, new Projectile.LaserChain { LaserChainState = AbilitySystem.LaserChainState.Link });
        AssertClose(Color.white, trail.GetComponent<ParticleSystemRenderer>().material.GetColor("_TintColor"));
    }

    [Fact]
    public void TheSelectedShipMarkerShowsOnItsShipAndFollowsItWhileItLives()
    {
        EngineSetup.Fresh();
        var go = Inactive("SelectedShip");
        var marker = go.AddComponent<SelectedShip>();
        marker.Sprite = go.AddComponent<tk2dSprite>();
        go.SetActive(true);
        // The marker wakes with its sprite fully transparent.
        Assert.Equal(0f, marker.Sprite.color.a);

        var ship = new GameObject("Ship");
        ship.transform.position = new Vector3(2f, 3f, 0f);
        // TargetShip is a private field, set by reflection. Show then makes the sprite opaque
        // white and moves the marker onto the ship at once.
        SetSerialized(marker, "TargetShip", ship.transform);
        marker.Show();
        AssertClose(Color.white, marker.Sprite.color);
        AssertClose(ship.transform.position, marker.transform.position);

        ship.transform.position = new Vector3(4f, 1f, 0f);
        // 0.5 s after the ship moves, the marker sits on the new point and its scale lies between
        // 1 and 1.05.
        EngineHost.RunFor(0.5f);
        AssertClose(ship.transform.position, marker.transform.position);
        Assert.InRange(marker.Sprite.scale.x, 1f, 1.05f);
        // One pulse, from the sprite's own scale: it comes back down to 1 within a swing.
        float least = float.MaxValue;
        // Each reading is taken before the frame advances, keeping the smallest x scale over
        // fifteen frames. The smallest must equal 1 to four places.
        for (int frame = 0; frame < 15; frame++, EngineHost.RunFrame())
            least = Mathf.Min(least, marker.Sprite.scale.x);
        Assert.Equal(1f, least, 4);

        // With the ship destroyed, the marker stays at the ship's last position, (4, 1, 0).
        Object.Destroy(ship);
        EngineHost.RunFor(0.2f);
        AssertClose(new Vector3(4f, 1f, 0f), marker.transform.position);
        marker.Hide();
        Assert.Equal(0f, marker.Sprite.color.a);
    }

    /// <summary>A ship model: two meshes under Model (below Root at y 0.5), three weapon mounts, one trail point.</summary>
    private static Ship3DModel NewModel()
    {
        var go = Inactive("Ship");
        // A z scale of 2 stretches distances along z, which the weapon level check reads.
        go.transform.localScale = new Vector3(1f, 1f, 2f);
        var model = go.AddComponent<Ship3DModel>();
        model.Root = Child(go, "Root").transform;
        model.Root.localPosition = new Vector3(0f, 0.5f, 0f);
        model.Model = Child(model.Root.gameObject, "Model").transform;
        foreach (string name in new[] { "Hull", "Wing" })
        {
            var part = Child(model.Model.gameObject, name);
            part.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Standard"));
            // Each mesh spans −1 to 1 in x, −2 to 2 in y and 0 to 0.5 in z. RecalculateBounds
            // makes those bounds available.
            var mesh = new Mesh { vertices = new[] { new Vector3(-1f, -2f, 0f), new Vector3(1f, 2f, 0.5f) } };
            mesh.RecalculateBounds();
            part.AddComponent<MeshFilter>().mesh = mesh;
        }
        model.Weapons = Child(go, "Weapons").transform;
        for (int i = 0; i < 3; i++)
            Child(model.Weapons.gameObject, "Gun" + i).transform.localPosition = new Vector3(i - 1f, 0.2f * (i + 1), 0f);
        model.Trails = Child(go, "Trails").transform;
        Child(model.Trails.gameObject, "Trail").transform.localPosition = new Vector3(0f, -1f, 0f);
        // Three textures, so texture_002 can select index 2.
        model.Textures = new Texture[] { new Texture2D(1, 1), new Texture2D(1, 1), new Texture2D(1, 1) };
        go.SetActive(true);
        return model;
    }

    [Fact]
    public void TheShipModelSharesOneMaterialFlashesAndHandsOutWeaponMountsInTurn()
    {
        EngineSetup.Fresh();
        Ship3DModel model = NewModel();
        // Reading material gives the renderer's instance. It must use the cel shading shader, and
        // the model's radius comes out as 2.25.
        Material material = model.Model.GetChild(0).GetComponent<MeshRenderer>().material;
        Assert.Equal("Custom/CelShadingForward", material.shader.name);
        Assert.Equal(2.25f, model.Radius, 3);
        model.ChangeTexture(ShipTexture.texture_002);
        Assert.Same(model.Textures[2], material.GetTexture("_MainTex"));

        // A one-second green flash shows green at 0.5 s and is back to black by 1.1 s.
        model.Flash(Color.green, 1f);
        EngineHost.RunFor(0.5f);
        AssertClose(Color.green, material.GetColor("_AdditiveColor"));
        EngineHost.RunFor(0.6f);
        AssertClose(Color.black, material.GetColor("_AdditiveColor"));
        // MultipleFlash with 0.4 and 2 shows green at 0.5 s and is black again by 0.9 s.
        model.MultipleFlash(Color.green, 0.4f, true, 2);
        EngineHost.RunFor(0.5f);
        AssertClose(Color.green, material.GetColor("_AdditiveColor"));
        EngineHost.RunFor(0.4f);
        AssertClose(Color.black, material.GetColor("_AdditiveColor"));

        // GetComponentsInChildren lists Weapons itself first, so Skip(1) leaves the three guns.
        // Four calls return mounts 0, 1, 2 and then 0 again, so the choice wraps around.
        Transform[] guns = model.Weapons.GetComponentsInChildren<Transform>().Skip(1).ToArray();
        foreach (int i in new[] { 0, 1, 2, 0 })
            AssertClose(guns[i].position, model.GetActiveWeaponPosition());
        model.MoveToWeaponLevel();
        // The test expects z 1.8 after the move.
        Assert.Equal((0.5f + 0.4f) * 2f, model.transform.position.z, 3);

        var trailPrefab = new GameObject("EngineTrail");
        trailPrefab.AddComponent<TrailRenderer>().material = new Material(Shader.Find("Particles/Additive"));
        // Init places a trail from the prefab under the trail point, with start width TrailSize
        // and a grey tint.
        model.Init(trailPrefab, Color.gray);
        TrailRenderer trail = model.Trails.GetChild(0).GetComponentInChildren<TrailRenderer>();
        Assert.Equal(model.TrailSize, trail.startWidth);
        AssertClose(Color.gray, trail.material.GetColor("_TintColor"));
        AssertClose(model.Trails.GetChild(0).position, trail.transform.position);
    }

    [Fact]
    public void AnExplodedShipLeavesFreePiecesThatDissolveAway()
    {
        EngineSetup.Fresh();
        Ship3DModel model = NewModel();
        Transform hull = model.Model.GetChild(0);
        // Explode removes the model object at once. The hull survives unparented, with a Rigidbody
        // that ignores gravity and a white material.
        model.Explode();

        Assert.False(model);
        Assert.True(hull);
        Assert.Null(hull.parent);
        Assert.False(hull.GetComponent<Rigidbody>().useGravity);
        Material material = hull.GetComponent<MeshRenderer>().material;
        AssertClose(Color.white, material.GetColor("_Color"));
        // The dissolve is about half done at 1 s, and the piece is gone by 2.1 s.
        EngineHost.RunFor(1f);
        Assert.Equal(0.5f, material.GetFloat("_DissolveAmount"), 1);
        EngineHost.RunFor(1.1f);
        Assert.False(hull);
    }

    [Fact]
    public void TheRadiationZoneTakesItsSizeFromContentAndSwingsBetweenItsColours()
    {
        EngineSetup.Fresh();
        // Content is set on the main controller before the zone wakes. Its size then comes out as
        // scale 6 on every axis and texture scale 450 in x.
        MainController.Instance.CoreState.CMSData = new CMSData(Shipped());
        var go = Inactive("Radiation");
        go.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Unlit/Transparent"));
        var radiation = go.AddComponent<Radiation>();
        SetSerialized(radiation, "_colorA", Color.black);
        SetSerialized(radiation, "_colorB", Color.green);
        SetSerialized(radiation, "_speed", Mathf.PI);
        go.SetActive(true);
        Material material = go.GetComponent<MeshRenderer>().material;
        AssertClose(Vector3.one * 6f, go.transform.localScale);
        Assert.Equal(450f, material.GetTextureScale("_MainTex").x, 3);

        // The test expects blend factor cos(speed × time), with speed π. At 1/30 s that is
        // cos(π/30). At 16/30 s, cos is about −0.10, which Lerp clamps to 0, giving black. At 2 s,
        // cos(2π) = 1, giving green.
        EngineHost.RunFor(1f / 30f);
        AssertClose(Color.Lerp(Color.black, Color.green, Mathf.Cos(Mathf.PI / 30f)), material.GetColor("_Color"));
        EngineHost.RunFor(0.5f);
        AssertClose(Color.black, material.GetColor("_Color"));
        EngineHost.RunFor(44f / 30f);
        AssertClose(Color.green, material.GetColor("_Color"));
    }

    [Fact]
    public void TheLauncherOffersPlayOnlyWithShipsAndAddsAtMostFour()
    {
        using (var server = new StandInServer(0, EngineSetup.Root))
        {
            EngineSetup.Fresh(server);
            StartGame();
            new GameObject("Launcher").AddComponent<DebugPlayShipBattleWindow>();
            EngineHost.RunFrame();
            // No Play button is offered while no ship has been added.
            Assert.DoesNotContain("Play", GUIHost.Buttons);

            // Five presses leave four rows, and Add ship disappears at the cap.
            for (int i = 0; i < 5; i++)
            {
                GUIHost.Press("Add ship");
                EngineHost.RunFrame();
            }
            Assert.Equal(4, GUIHost.Buttons.Count(b => b == "Remove"));
            Assert.DoesNotContain("Add ship", GUIHost.Buttons);

            // Removing one row brings Add ship back and keeps Play. Two frames pass before the
            // buttons are checked.
            GUIHost.Press("Remove");
            EngineHost.RunFrame();
            EngineHost.RunFrame();
            Assert.Equal(3, GUIHost.Buttons.Count(b => b == "Remove"));
            Assert.Contains("Add ship", GUIHost.Buttons);
            Assert.Contains("Play", GUIHost.Buttons);
        }
    }

    #endregion
}
