/*
 * Checks the crew select screen through simulated frames: the small crew cards, the tutorial that
 * guides a first team pick, and the portrait generator that renders crew and bounty models to
 * textures. Scene tests register BuildCrewSelect and load it through LoadCrewSelect. Card and
 * portrait tests build their objects directly, after GameStart.ToHub has filled User.Instance from
 * a StandInServer. The server's AssetRequests list shows which icons and bundles were fetched and
 * how often. Private fields are read or set by reflection in Get and NewPortraitGenerator, so
 * renaming those fields breaks these tests at run time rather than at compile time.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BountyStars.Api.State.Bounties.Responses;
using BountyStars.Api.State.Inventory.Responses;
using CrewSelect;
using UnityEngine;
using Xunit;

public class CrewCardsTests
{
    private static GameObject Child(GameObject parent, string name)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        return child;
    }

    /// <summary>
    /// Builds a clickable tk2d button. Its BoxCollider is what Enabled reads, so the button counts
    /// as on or off by that collider.
    /// </summary>
    private static tk2dUIItem Button(GameObject parent, string name)
    {
        var button = Child(parent, name);
        button.AddComponent<BoxCollider>();
        button.AddComponent<tk2dSprite>();
        return button.AddComponent<tk2dUIItem>();
    }

    private static MeshRenderer Renderer(GameObject owner)
    {
        // The material starts with the Standard shader, so tests can see the portrait code swap in
        // its own shader.
        var renderer = owner.AddComponent<MeshRenderer>();
        renderer.material = new Material(Shader.Find("Standard"));
        return renderer;
    }

    private static T Get<T>(object target, string field)
    {
        // Reads a private instance field by name. A wrong name makes GetField return null and the
        // call throw, which fails the test.
        return (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
    }

    // The crew select scene as the engine holds it: the screen (a team of two), the stats panel,
    // the top bar, the tutorial controller with its dim and the tutorial. Roots are built inactive
    // and then woken, so their fields are set before Awake, as the engine's loader does.
    private static void BuildCrewSelect()
    {
        var screen = new GameObject("CrewSelectScene");
        screen.SetActive(false);
        var scene = screen.AddComponent<CrewSelectScene>();
        scene.NextButton = Button(screen, "NextButton");
        scene.CrewStateButton = Button(screen, "CrewStateButton");
        scene.ShipStateButton = Button(screen, "ShipStateButton");
        scene.CrewPanel = Child(screen, "CrewPanel");
        scene.ShipPanel = Child(screen, "ShipPanel");
        // A team size of two means that picking crew-1 and crew-2 fills the team.
        scene.TeamSize = 2;
        screen.SetActive(true);

        var stats = new GameObject("CrewStats").AddComponent<CrewStats>();
        stats.StatsHolder = Child(stats.gameObject, "StatsHolder");
        stats.SkillsButton = Button(stats.gameObject, "SkillsButton");

        var bar = new GameObject("TopBar");
        bar.SetActive(false);
        var topBar = bar.AddComponent<TopBar>();
        topBar.BackButton = Button(bar, "BackButton");
        topBar.QuickAccessButton = Button(bar, "QuickAccessButton");
        bar.SetActive(true);

        var controller = new GameObject("TutorialController").AddComponent<TutorialController>();
        controller.TutorialDim = Child(controller.gameObject, "TutorialDim").AddComponent<tk2dSprite>();
        // The dim sits at z -5. The tutorial test treats an element as lifted above the dim when
        // its z is below -5.
        controller.TutorialDim.transform.position = new Vector3(0f, 0f, -5f);
        controller.TutorialDim.gameObject.SetActive(false);

        new GameObject("CrewSelectTutorial").AddComponent<CrewSelectTutorial>();
    }

    private static CrewSelectScene LoadCrewSelect()
    {
        // Registers the builder before loading, then runs one frame so the scene's objects have
        // started before the scene object is returned.
        EngineHost.RegisterScene("CrewSelect", BuildCrewSelect);
        UnityEngine.SceneManagement.SceneManager.LoadScene("CrewSelect");
        EngineHost.RunFrame();
        return Object.FindObjectOfType<CrewSelectScene>();
    }

    private static CrewSelectSmall Card(CrewSelectScene scene, string crewId)
    {
        // Searches inactive cards too. Single throws if no card, or more than one card, holds the
        // id.
        return scene.CrewPanel.GetComponentsInChildren<CrewSelectSmall>(true).Single(c => c.GetCrewMember().Id == crewId);
    }

    private static int Arrows(TutorialController controller)
    {
        // Counts tutorial arrows by the name Unity gives to an instantiated copy of the BlueArrow
        // prefab.
        return controller.GetComponentsInChildren<Transform>().Count(t => t.gameObject.name == "BlueArrow(Clone)");
    }

    private static bool Enabled(Component button)
    {
        // Buttons and cards count as enabled by their collider, not by their GameObject or
        // component state.
        return button.GetComponent<Collider>().enabled;
    }

    #region Crew cards

    private static CrewSelectSmall NewCard(bool isOwned)
    {
        // Ownership is set before Init, which the card tests call afterwards.
        var card = Object.Instantiate(Resources.Load("CrewSelect/CrewSelectSmall") as GameObject).GetComponent<CrewSelectSmall>();
        card.SetPlayerOwnership(isOwned);
        return card;
    }

    [Fact]
    public void ACardForAnOwnedCrewMemberShowsItsStarsLevelClassHealthAndIcon()
    {
        using (var server = new StandInServer(0, EngineSetup.Root))
        {
            GameStart.ToHub(server);
            // Marking campaign start as done keeps the crew select tutorial out of the way, as the
            // tutorial tests below show.
            PlayerPrefs.SetInt("tutorial_completed_campaign_start", 1);
            var card = Card(LoadCrewSelect(), "crew-2");

            var stars = card.GetComponentsInChildren<MeshRenderer>(true).Where(r => r.name.StartsWith("Star"));
            // crew-2 shows two of five stars, a level padded to two digits as "02", and the
            // crew_green class sprite.
            Assert.Equal(new[] { true, true, false, false, false }, stars.Select(s => s.enabled));
            Assert.Equal("02", Get<TMPro.TextMeshPro>(card, "_levelText").text);
            Assert.Equal("crew_green", Get<tk2dBaseSprite>(card, "_typeSprite").CurrentSpriteName);
            Assert.All(card.GetComponentsInChildren<MeshRenderer>(true).Where(r => r.name.StartsWith("Segment")), s => Assert.True(s.enabled));
            Assert.False(Get<GameObject>(card, "_question").activeSelf);

            var portrait = Get<MeshRenderer>(card, "_portrait");
            // The icon loads asynchronously, so the test waits for a texture before checking where
            // it came from and which shader shows it.
            EngineSetup.RunUntil(() => portrait.material.mainTexture != null);
            Assert.EndsWith("/assets/crew/002_icon.png", portrait.material.mainTexture.name);
            Assert.Equal("Unlit/Transparent", portrait.material.shader.name);
            Assert.False(Get<Spinner>(card, "_spinner").IsShowing);
        }
    }

    [Fact]
    public void OutOfActionGreysTheCardAndTurnsOffItsColliderForGood()
    {
        using (var server = new StandInServer(0, EngineSetup.Root))
        {
            GameStart.ToHub(server);
            PlayerPrefs.SetInt("tutorial_completed_campaign_start", 1);
            var card = Card(LoadCrewSelect(), "crew-1");

            // Out of action is one-way: later calls that turn the collider back on and lift the
            // grey leave the card disabled and greyed.
            card.SetOutOfAction();

            Assert.True(card.OutOfAction);
            Assert.True(Get<tk2dSprite>(card, "_greyOutSprite").gameObject.activeSelf);
            Assert.Equal("Out of action", Get<TMPro.TextMeshPro>(card, "_outOfActionText").text);
            Assert.False(Enabled(card));
            card.SetCollisionActive(true);
            card.SetGreyedOut(false);
            Assert.False(Enabled(card));
            Assert.True(Get<tk2dSprite>(card, "_greyOutSprite").gameObject.activeSelf);
        }
    }

    [Fact]
    public void TwoCardsWithTheSameIconDownloadItOnceAndShareTheTexture()
    {
        using (var server = new StandInServer(0, EngineSetup.Root))
        {
            GameStart.ToHub(server);
            var crewMember = User.Instance.GetAllCrew().First();
            // Both cards get the same dictionary, which the last assert shows is keyed by the icon
            // URL.
            var cache = new Dictionary<string, Texture2D>();
            var cards = new[] { NewCard(true), NewCard(true) };
            foreach (var card in cards)
            {
                card.Init(crewMember, false, false, false, cache);
            }

            var portraits = cards.Select(c => Get<MeshRenderer>(c, "_portrait")).ToArray();
            EngineSetup.RunUntil(() => portraits.All(p => p.material.mainTexture != null));
            // The icon was requested exactly once, and both portraits and the cache hold the same
            // Texture2D object.
            Assert.Single(server.AssetRequests, "/assets/crew/001_icon.png");
            Assert.Same(portraits[0].material.mainTexture, portraits[1].material.mainTexture);
            Assert.Same(cache[crewMember.CMSDef.Icon.URL], portraits[0].material.mainTexture);
        }
    }

    [Fact]
    public void OnlyOwnedCardsStopTheirSpinnerAndLoadTheirIconFromASharedCache()
    {
        using (var server = new StandInServer(0, EngineSetup.Root))
        {
            GameStart.ToHub(server);
            var crewMember = User.Instance.GetAllCrew()[0];
            var cache = new Dictionary<string, Texture2D>();
            var owned = NewCard(true);
            var locked = NewCard(false);
            // The owned and locked cards share one cache and one crew member. Only the owned card
            // hides its spinner and loads the icon; the locked card keeps its spinner and question
            // mark.
            owned.Init(crewMember, false, false, false, cache);
            locked.Init(crewMember, false, false, false, cache);

            Assert.False(Get<Spinner>(owned, "_spinner").IsShowing);
            Assert.True(Get<Spinner>(locked, "_spinner").IsShowing);
            Assert.True(Get<GameObject>(locked, "_question").activeSelf);
            EngineSetup.RunUntil(() => Get<MeshRenderer>(owned, "_portrait").material.mainTexture != null);
            // Waiting half a second after the owned icon arrives shows that the locked card is not
            // just slower but gets no texture at all.
            EngineHost.RunFor(0.5f);
            Assert.Null(Get<MeshRenderer>(locked, "_portrait").material.mainTexture);
            Assert.True(Get<Spinner>(locked, "_spinner").IsShowing);
        }
    }

    [Fact]
    public void UpgradeAndExperienceShowOnlyWithBothFlagsAndTheUpgradeOnlyWithAnEvolutionItemOfTheCrewsRarity()
    {
        using (var server = new StandInServer(0, EngineSetup.Root))
        {
            GameStart.ToHub(server);
            List<CrewMember> crew = User.Instance.GetAllCrew();
            // The inventory holds one evolution item, evo_core, and no XP items or schematics.
            User.Instance.Inventory.ParseResponse(new UserInventoryResponse { ItemsEvoList = new List<string> { "evo_core" }, ItemsXpList = new List<string>(), SchematicList = new List<string>(), SchematicGoldenList = new List<string>() });
            var card = NewCard(true);
            var upgrade = Get<GameObject>(card, "_upgrade");
            var experience = Get<GameObject>(card, "_experience");

            // At 30% health the four-segment bar lights two segments: 0.3 × 4 = 1.2, so a partly
            // filled segment still shows as lit.
            crew[1].Health = 0.3f * crew[1].MaxHealth;
            // With the fourth argument false, neither the upgrade marker nor the experience marker
            // shows.
            card.Init(crew[1], false, true, false);
            Assert.False(upgrade.activeSelf);
            Assert.False(experience.activeSelf);
            Assert.Equal(new[] { true, true, false, false }, Get<SegmentedHealthBar>(card, "CrewHealthBar").Segments.Select(s => s.enabled));

            card.Init(crew[1], false, true, true);
            Assert.True(upgrade.activeSelf);
            Assert.True(experience.activeSelf);
            // For this crew member the experience fill's x scale is set to 10/150, about 0.0667.
            Assert.Equal(10f / 150f, experience.GetComponent<CrewSelectSmallExperience>().Fill.localScale.x, 4);

            // With the same flags and inventory, crew[0] gets the experience marker but not the
            // upgrade. The upgrade therefore depends on the crew member as well as the flags.
            card.Init(crew[0], false, true, true);
            Assert.False(upgrade.activeSelf);
            Assert.True(experience.activeSelf);
        }
    }

    #endregion

    #region Crew select tutorial

    [Fact]
    public void TheTutorialAdvancesPageByPageOnThePlayersActionsTurningButtonsOnAndOff()
    {
        using (var server = new StandInServer(0, EngineSetup.Root))
        {
            GameStart.ToHub(server);
            var scene = LoadCrewSelect();
            var controller = Object.FindObjectOfType<TutorialController>();
            var stats = Object.FindObjectOfType<CrewStats>();
            var pages = new List<int>();
            int closed = 0;
            // Page numbers from continue events and a count of close events record how the
            // tutorial advances.
            controller.OnTutorialPromptContinue += pages.Add;
            controller.OnTutorialPromptClosed += () => closed++;

            // Without the campaign-start pref the tutorial runs. Its first prompt is made after
            // the load, so the test waits for it.
            EngineSetup.RunUntil(() => Object.FindObjectOfType<TutorialPrompt>() != null);
            var prompt = Object.FindObjectOfType<TutorialPrompt>();
            Assert.Contains("/assets/crew/089_icon.png", server.AssetRequests);
            Assert.Equal(1, ((Texture2D)prompt.Portrait.material.mainTexture).width);
            // While the first prompt shows, Next, Back and quick access are off and the dim is on.
            // Back is read by its component's enabled flag, and the others by their colliders.
            Assert.False(Enabled(scene.NextButton));
            Assert.False(TopBar.Instance.BackButton.enabled);
            Assert.False(Enabled(TopBar.Instance.QuickAccessButton));
            Assert.True(controller.TutorialDim.gameObject.activeSelf);

            // Clicking the first prompt closes it, giving one close event, and a new prompt
            // introducing Rook takes its place. The stats holder is lifted in front of the dim,
            // and the skills button is still off.
            prompt.Button.Click();
            prompt = Object.FindObjectOfType<TutorialPrompt>();
            Assert.Equal(1, closed);
            Assert.Contains("This is Rook.", prompt.Text.text);
            Assert.False(Enabled(stats.SkillsButton));
            Assert.True(stats.StatsHolder.transform.position.z < -5f);

            // Continuing reports page 1, hides the prompt button so the player must act, turns the
            // skills button on and places one arrow.
            prompt.Button.Click();
            Assert.Equal(new[] { 1 }, pages);
            Assert.False(prompt.Button.gameObject.activeSelf);
            Assert.True(Enabled(stats.SkillsButton));
            Assert.Equal(1, Arrows(controller));

            // Clicking skills twice reports page 2 only once. After the frame, the arrow and dim
            // are gone, the ship tab is off, and crew-1 glows as the pick to make.
            stats.SkillsButton.Click();
            stats.SkillsButton.Click();
            EngineHost.RunFrame();
            Assert.Equal(new[] { 1, 2 }, pages);
            Assert.Equal(0, Arrows(controller));
            Assert.False(controller.TutorialDim.gameObject.activeSelf);
            Assert.False(Enabled(scene.ShipStateButton));
            Assert.True(Card(scene, "crew-1").Glow.enabled);
            // The disabled ship tab ignores the click, leaving the crew panel shown.
            scene.ShipStateButton.Click();
            Assert.True(scene.CrewPanel.activeSelf);

            // One pick does not advance the tutorial. The second pick fills the team of two and
            // reports page 3, turning the ship tab on with a new arrow.
            Card(scene, "crew-1").GetComponent<tk2dUIItem>().Click();
            Assert.Equal(new[] { 1, 2 }, pages);
            Card(scene, "crew-2").GetComponent<tk2dUIItem>().Click();
            Assert.Equal(new[] { 1, 2, 3 }, pages);
            Assert.True(Enabled(scene.ShipStateButton));
            Assert.Equal(1, Arrows(controller));

            // Opening the ship tab reports page 4, removes the arrow, enables Next and locks the
            // crew tab.
            scene.ShipStateButton.Click();
            EngineHost.RunFrame();
            Assert.Equal(0, Arrows(controller));
            Assert.Equal(new[] { 1, 2, 3, 4 }, pages);
            Assert.True(Enabled(scene.NextButton));
            Assert.False(Enabled(scene.CrewStateButton));

            // Every ship shows the glow frame before it is clicked, and after all are clicked the
            // page list ends with a single 5.
            foreach (var ship in scene.ShipPanel.GetComponentsInChildren<tk2dUIItem>())
            {
                Assert.Equal("ship_select_frame_glow", ship.GetComponent<tk2dSprite>().CurrentSpriteName);
                ship.Click();
            }
            Assert.Equal(new[] { 1, 2, 3, 4, 5 }, pages);
            // Page 5 brings the dim back, unlocks the crew tab, shows the prompt button again and
            // highlights Next.
            Assert.True(controller.TutorialDim.gameObject.activeSelf);
            Assert.True(Enabled(scene.CrewStateButton));
            Assert.True(prompt.Button.gameObject.activeSelf);
            Assert.Equal("button_go_highlight", scene.NextButton.GetComponent<tk2dSprite>().CurrentSpriteName);

            // Closing the last prompt gives the second close event and removes the prompt and the
            // dim, but quick access stays off.
            prompt.Button.Click();
            Assert.Equal(2, closed);
            Assert.Null(Object.FindObjectOfType<TutorialPrompt>());
            Assert.False(controller.TutorialDim.gameObject.activeSelf);
            Assert.False(Enabled(TopBar.Instance.QuickAccessButton));
        }
    }

    [Fact]
    public void WithCampaignStartDoneTheTutorialRemovesItselfAndLeavesTheScreenAlone()
    {
        using (var server = new StandInServer(0, EngineSetup.Root))
        {
            GameStart.ToHub(server);
            // With campaign start done, the tutorial removes itself, never requests its guide
            // icon, and leaves the top-bar buttons and Next on.
            PlayerPrefs.SetInt("tutorial_completed_campaign_start", 1);
            var scene = LoadCrewSelect();
            EngineHost.RunFor(1f);

            Assert.Null(Object.FindObjectOfType<CrewSelectTutorial>());
            Assert.Null(Object.FindObjectOfType<TutorialPrompt>());
            Assert.True(Enabled(TopBar.Instance.QuickAccessButton));
            Assert.True(TopBar.Instance.BackButton.enabled);
            Assert.True(Enabled(scene.NextButton));
            Assert.DoesNotContain("/assets/crew/089_icon.png", server.AssetRequests);
        }
    }

    [Fact]
    public void APlayerWhoFillsTheCrewBeforeTheFirstPromptClosesEndsTheTutorialWithQuickAccessNextAndBackEnabledAgain()
    {
        using (var server = new StandInServer(0, EngineSetup.Root))
        {
            GameStart.ToHub(server);
            var scene = LoadCrewSelect();
            EngineSetup.RunUntil(() => Object.FindObjectOfType<TutorialPrompt>() != null);
            // The team is filled while the first prompt is still open, so the closing click ends
            // the whole tutorial and turns quick access, Next and Back back on.
            Card(scene, "crew-1").GetComponent<tk2dUIItem>().Click();
            Card(scene, "crew-2").GetComponent<tk2dUIItem>().Click();

            Object.FindObjectOfType<TutorialPrompt>().Button.Click();

            Assert.Null(Object.FindObjectOfType<CrewSelectTutorial>());
            Assert.Null(Object.FindObjectOfType<TutorialPrompt>());
            Assert.True(Enabled(TopBar.Instance.QuickAccessButton));
            Assert.True(Enabled(scene.NextButton));
            Assert.True(TopBar.Instance.BackButton.enabled);
        }
    }

    #endregion

    #region Portraits

    // A portrait generator as the engine holds it: its camera renders into a 256x256 texture.
    private static PortraitGenerator NewPortraitGenerator(out Camera camera)
    {
        var generator = new GameObject("PortraitGenerator").AddComponent<PortraitGenerator>();
        camera = Child(generator.gameObject, "Camera").AddComponent<Camera>();
        camera.targetTexture = new RenderTexture(256, 256, 24);
        // The generator's camera field is private, so it is set by reflection.
        generator.GetType().GetField("renderTextureCamera", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(generator, camera);
        return generator;
    }

    private static string[] Parts(PortraitGenerator generator)
    {
        var model = generator.GetComponentInChildren<ProceduralCharacter>();
        // Lists the model's direct children that are instantiated parts, found by their (Clone)
        // names.
        return model.GetComponentsInChildren<Transform>().Where(t => t.parent == model.transform && t.gameObject.name.EndsWith("(Clone)")).Select(t => t.gameObject.name).ToArray();
    }

    [Fact]
    public void TwoPortraitsAskedForTogetherAreMadeOneAfterTheOtherAndTheCrewsPortraitIsCached()
    {
        using (var server = new StandInServer(0, EngineSetup.Root))
        {
            GameStart.ToHub(server);
            Camera camera;
            var generator = NewPortraitGenerator(out camera);
            List<CrewMember> crew = User.Instance.GetAllCrew();
            var first = Renderer(new GameObject("First"));
            var second = Renderer(new GameObject("Second"));

            // Two requests are made at once. The first renderer is hidden while its portrait is
            // made, and the second stays as it was until its turn; it is then hidden in turn and
            // shown once done.
            generator.SetPortraitTextureAsync(crew[0], first);
            generator.SetPortraitTextureAsync(crew[1], second);
            Assert.False(first.enabled);
            Assert.True(second.enabled);
            EngineSetup.RunUntil(() => first.enabled);
            Assert.False(second.enabled);
            EngineSetup.RunUntil(() => second.enabled);

            foreach (var renderer in new[] { first, second })
            {
                var portrait = (Texture2D)renderer.material.mainTexture;
                Assert.Equal(256, portrait.width);
                Assert.Equal(256, portrait.height);
                Assert.Equal("Unlit/Transparent", renderer.material.shader.name);
            }
            // Each renderer gets its own 256x256 texture, matching the render target, shown with
            // Unlit/Transparent.
            Assert.NotSame(first.material.mainTexture, second.material.mainTexture);
            // The model left over holds only the second crew member's part, so the first member's
            // parts were replaced rather than added to. Its renderers use Unlit/Portrait.
            Assert.Equal(new[] { "vega(Clone)" }, Parts(generator));
            var model = generator.GetComponentInChildren<ProceduralCharacter>();
            Assert.Equal("humanoid_one_handed", model.GetComponentInChildren<Animator>().runtimeAnimatorController.name);
            Assert.All(model.GetComponentsInChildren<Renderer>(), r => Assert.Equal("Unlit/Portrait", r.material.shader.name));
            // Bundles are fetched in request order, one per crew member.
            Assert.Equal(new[] { "/assets/bundles/crew_001", "/assets/bundles/crew_002" }, server.AssetRequests.Where(p => p.StartsWith("/assets/bundles/")));
            Assert.Equal(0.03f, camera.orthographicSize);

            var again = Renderer(new GameObject("Again"));
            // Asking again for crew[0] finishes without a new ProceduralCharacter, so the repeat
            // is served without rebuilding the model.
            generator.SetPortraitTextureAsync(crew[0], again);
            EngineSetup.RunUntil(() => again.enabled);
            Assert.Same(model, generator.GetComponentInChildren<ProceduralCharacter>());
            Assert.Equal(256, ((Texture2D)again.material.mainTexture).width);
        }
    }

    [Fact]
    public void AnEnemyPortraitMirrorsTheCameraWhileTheContentDecidesWhichWayTheModelFaces()
    {
        using (var server = new StandInServer(0, EngineSetup.Root))
        {
            GameStart.ToHub(server);
            Camera camera;
            var generator = NewPortraitGenerator(out camera);
            var renderer = Renderer(new GameObject("Portrait"));

            // The third argument, true, asks for the enemy view: the camera sits at x -0.01 and
            // the model is flipped by an x scale of -1.
            generator.SetPortraitTextureAsync(User.Instance.GetAllCrew()[0], renderer, true);
            EngineSetup.RunUntil(() => renderer.enabled);

            Assert.Equal(new Vector3(-0.01f, 0.02f, -0.3f), camera.transform.localPosition);
            Assert.Equal(new Vector3(-1f, 1f, 1f), generator.GetComponentInChildren<ProceduralCharacter>().transform.localScale);
        }
    }

    [Fact]
    public void ARendererDestroyedWhileItsPortraitIsMadeGetsNoneAndTheNextRequestStillRuns()
    {
        using (var server = new StandInServer(0, EngineSetup.Root))
        {
            GameStart.ToHub(server);
            Camera camera;
            var generator = NewPortraitGenerator(out camera);
            var gone = Renderer(new GameObject("Gone"));
            var next = Renderer(new GameObject("Next"));
            var log = new List<string>();
            // The log hook is removed in finally, so a failing wait does not leave it attached for
            // other tests.
            Application.LogCallback onLog = (text, stack, type) => log.Add(text);
            Application.logMessageReceived += onLog;
            try
            {
                generator.SetPortraitTextureAsync(User.Instance.GetAllCrew()[0], gone);
                generator.SetPortraitTextureAsync(User.Instance.GetAllCrew()[1], next);
                // The first renderer is destroyed before its portrait is done. The generator logs
                // this and still completes the queued request.
                Object.Destroy(gone.gameObject);
                EngineSetup.RunUntil(() => next.material.mainTexture != null);
            }
            finally
            {
                Application.logMessageReceived -= onLog;
            }

            Assert.Contains("Renderer provided to generator was destroyed / set to null whilst portrait was being generated", log);
            Assert.True(next.enabled);
        }
    }

    [Fact]
    public void ABountyPortraitBuildsTheBountysPartsFromItsSpeciesBundleAndCallsBack()
    {
        using (var server = new StandInServer(0, EngineSetup.Root))
        {
            GameStart.ToHub(server);
            Camera camera;
            var generator = NewPortraitGenerator(out camera);
            var renderer = Renderer(new GameObject("Bounty"));
            // The bounty's look comes from a species id and a seed rather than from a crew
            // definition.
            var visuals = BountyVisuals.CreateFromResponse(new BountyAppearanceResponse { SpeciesId = "human", Seed = 3 });
            bool done = false;

            generator.SetPortraitTextureAsync(visuals, renderer, () => done = true);
            EngineSetup.RunUntil(() => done);

            Assert.True(renderer.enabled);
            Assert.Equal(256, ((Texture2D)renderer.material.mainTexture).width);
            // Parts are built from visuals.CharacterParts in order, the camera takes the same
            // position as in the enemy crew view, and the species bundle is fetched once.
            Assert.Equal(visuals.CharacterParts.Select(p => p.Id + "(Clone)"), Parts(generator));
            Assert.Equal(new Vector3(-0.01f, 0.02f, -0.3f), camera.transform.localPosition);
            Assert.Single(server.AssetRequests, "/assets/bundles/human_parts");
        }
    }

    [Fact]
    public void AnAbilitySnapshotUsesTheRigsAbilityCameraAndNeitherReadsNorFillsTheCache()
    {
        using (var server = new StandInServer(0, EngineSetup.Root))
        {
            GameStart.ToHub(server);
            Camera camera;
            var generator = NewPortraitGenerator(out camera);
            var definition = User.Instance.GetAllCrew()[0].CMSDef;

            // Runs the snapshot coroutine directly with its last argument true. The camera moves
            // to the ability view (size 0.05, at (0, 0.03, -0.3)), and half a second later the
            // animator has fired jump_to_charge.
            generator.StartCoroutine(generator.GetPortraitFromCrewMemberDefinition(false, new Texture2D(256, 256), definition, true));
            EngineSetup.RunUntil(() => Parts(generator).Length == 1);
            Assert.Equal(0.05f, camera.orthographicSize);
            Assert.Equal(new Vector3(0f, 0.03f, -0.3f), camera.transform.localPosition);
            EngineHost.RunFor(0.5f);
            var snapshotModel = generator.GetComponentInChildren<ProceduralCharacter>();
            Assert.Equal(new[] { "jump_to_charge" }, snapshotModel.GetComponentInChildren<Animator>().Triggers);

            var renderer = Renderer(new GameObject("Portrait"));
            // A normal request for the same definition then builds a new model and puts the camera
            // size back to 0.03, so the snapshot's model was not reused for the portrait.
            generator.SetPortraitTextureAsync(definition, renderer);
            EngineSetup.RunUntil(() => renderer.enabled);
            Assert.NotSame(snapshotModel, generator.GetComponentInChildren<ProceduralCharacter>());
            Assert.Equal(0.03f, camera.orthographicSize);
        }
    }

    #endregion
}
