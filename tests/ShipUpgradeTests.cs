using System;
using System.Linq;
using System.Reflection;
using BountyStars.UserModel;
using CrewSelect;
using GooglePlayGames;
using Newtonsoft.Json.Linq;
using Popups;
using TMPro;
using UnityEngine;
using Xunit;

public class ShipUpgradeTests
{
    /// <summary>
    /// The four channels in one order. Slot objects, masks and Slots output follow it, and the
    /// overlay's _schematicButtons and _channelMasks arrays are built in it, so index i means the
    /// same channel in each. It is also the order of Installed's ids.
    /// </summary>
    private static readonly string[] Channels = { "Armour", "Engine", "Thrusters", "Weapons" };

    /// <summary>
    /// Children are named because tests find them again with FindChild.
    /// </summary>
    private static GameObject Child(GameObject parent, string name)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        return child;
    }

    /// <summary>
    /// A tk2d button with a TextMeshPro child named Label, which Slot uses as the price label.
    /// </summary>
    private static tk2dUIItem Button(GameObject parent, string name)
    {
        var button = Child(parent, name);
        Child(button, "Label").AddComponent<TextMeshPro>();
        return button.AddComponent<tk2dUIItem>();
    }

    private static TextMeshPro Label(GameObject parent, string name)
    {
        return Child(parent, name).AddComponent<TextMeshPro>();
    }

    /// <summary>
    /// The root starts inactive so components added to it can have their fields set before
    /// activation, since Awake does not run while the object is inactive.
    /// </summary>
    private static GameObject Inactive(string name)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// Walks up the base types because DeclaredOnly sees only the fields each type declares itself,
    /// and a private field of a base class is found only on that base. Returns null if no type in
    /// the chain has the field.
    /// </summary>
    private static FieldInfo FieldOf(Type type, string name)
    {
        for (; type != null; type = type.BaseType)
        {
            FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
            if (field != null)
                return field;
        }
        return null;
    }

    // Sets a serialized field, as the engine does when it loads a scene or prefab.
    private static void Field(object target, string name, object value)
    {
        // A wrong name makes FieldOf return null and this line throw, so a renamed field fails at
        // setup.
        FieldOf(target.GetType(), name).SetValue(target, value);
    }

    private static T Field<T>(object target, string name)
    {
        return (T)FieldOf(target.GetType(), name).GetValue(target);
    }

    /// <summary>
    /// Builds one slot: component T on a child named after the slot, with a Purchase button whose
    /// Label is the price label, an Icon with a material, four stars and a MaxLevel marker.
    /// </summary>
    private static T Slot<T>(GameObject screen, string name) where T : ShipUpgradeSlot
    {
        var slot = Child(screen, name);
        var button = slot.AddComponent<T>();
        var purchase = Button(slot, "Purchase");
        Field(button, "_purchaseButton", purchase);
        Field(button, "_priceLabel", purchase.GetComponentsInChildren<TextMeshPro>(true)[0]);
        var icon = Child(slot, "Icon").AddComponent<MeshRenderer>();
        // The icon tests read material.mainTexture, so the renderer needs a material from the
        // start.
        icon.material = new Material(Shader.Find("Unlit/Transparent"));
        Field(button, "_icon", icon);
        // Four stars: rarity 3 shows as three star_full sprites and one star_empty.
        Field(button, "_stars", Enumerable.Range(1, 4).Select(i => Child(slot, "Star" + i).AddComponent<tk2dSprite>()).ToArray());
        Field(button, "_maxLevelMarker", Child(slot, "MaxLevel"));
        return button;
    }

    // The Hangar scene as the engine holds it: the top bar, the ship upgrade screen with its stat
    // bars (full at 200 health, 10 speed, 5 turning, 2 shots a second, 20 damage), four schematic
    // slots, the ability slot, the channel masks and the schematic inventory, and the upgrade
    // animation's prefab (one second long). Roots are built inactive and then woken.
    private static void BuildHangar()
    {
        var bar = Inactive("TopBar");
        var topBar = bar.AddComponent<TopBar>();
        topBar.BackButton = Button(bar, "BackButton");
        Field(topBar, "_coinsLabel", Label(bar, "Coins"));
        Field(topBar, "_solarsLabel", Label(bar, "Solars"));
        bar.SetActive(true);

        var screen = Inactive("ShipUpgradeOverlay");
        var overlay = screen.AddComponent<ShipUpgradeOverlay>();
        // A separate inactive object that Back is expected to show while it hides this screen.
        Field(overlay, "_shipUpgradeUI", Inactive("ShipUpgradeUI"));
        var stats = Child(screen, "ShipStats");
        // Index i of full belongs with stat name i. Each bar's x scale is its value over
        // FullValue, so health 104 shows as 0.52.
        var full = new[] { 200f, 10f, 5f, 2f, 20f };
        Field(stats.AddComponent<ShipStats>(), "_bars", new[] { "max_health", "max_max_speed", "max_turning_speed", "max_rate_of_fire", "max_projectile_damage" }.Select((stat, i) => new ShipStats.StatBar
        {
            Stat = stat,
            FullValue = full[i],
            Bar = Child(stats, stat).transform,
            UpgradeBar = Child(stats, stat + "_upgrade").transform
        }).ToArray());
        Field(overlay, "_shipStats", stats.GetComponent<ShipStats>());
        // Schematic slots also get an Owned marker and a GoldenFrame. The ability slot gets a Lock
        // instead.
        Field(overlay, "_schematicButtons", Channels.Select(channel =>
        {
            var slot = Slot<SchematicButton>(screen, channel);
            Field(slot, "_ownedMarker", Child(slot.gameObject, "Owned"));
            Field(slot, "_goldenFrame", Child(slot.gameObject, "GoldenFrame"));
            return slot;
        }).ToArray());
        var ability = Slot<AbilityUpgradeButton>(screen, "Ability");
        Field(ability, "_lock", Child(ability.gameObject, "Lock"));
        Field(overlay, "_abilityUpgradeButton", ability);
        Field(overlay, "_backButton", Button(screen, "BackButton"));
        Field(overlay, "_inventoryButton", Button(screen, "InventoryButton"));
        Field(overlay, "_upgradeClip", new AudioClip { name = "upgrade" });
        Field(overlay, "_channelMasks", Channels.Select(channel => Child(screen, channel + "Mask")).ToArray());
        // Each label is a child named after its field, which is how tests find _abilityLabel
        // later.
        foreach (string label in new[] { "_weaponsLabel", "_thrustersLabel", "_engineLabel", "_armourLabel", "_abilityLabel", "_instructionLabel" })
            Field(overlay, label, Label(screen, label));

        // The inventory starts hidden until the Inventory button opens it.
        var inventory = Child(screen, "SchematicInventory");
        inventory.SetActive(false);
        // The entry prefab, with a Name label, is registered so the inventory can instantiate one
        // entry per listed schematic.
        var entry = new GameObject("SchematicEntry").AddComponent<tk2dUIItem>();
        Label(entry.gameObject, "Name");
        EngineHost.RegisterPrefab("SchematicEntry", entry.gameObject);
        var schematics = inventory.AddComponent<SchematicInventory>();
        Field(schematics, "_entryPrefab", entry);
        Field(schematics, "_entries", Child(inventory, "Entries").transform);
        Field(schematics, "_closeButton", Button(inventory, "CloseButton"));
        Field(overlay, "_schematicInventory", schematics);

        // Registered as a prefab and also handed to the overlay. Its ShipName and Reward labels
        // are what the ability test reads.
        var animation = new GameObject("ShipUpgradeAnimation").AddComponent<ShipUpgradeAnimation>();
        Field(animation, "_duration", 1f);
        Field(animation, "_shipName", Label(animation.gameObject, "ShipName"));
        Field(animation, "_reward", Label(animation.gameObject, "Reward"));
        Field(animation, "_stars", Enumerable.Range(1, 4).Select(i => Child(animation.gameObject, "Star" + i).AddComponent<tk2dSprite>()).ToArray());
        EngineHost.RegisterPrefab("ShipUpgradeAnimation", animation.gameObject);
        Field(overlay, "ShipUpgradeAnimationPrefab", animation);
        // Activating the screen last wakes every component with its fields already in place.
        screen.SetActive(true);
    }

    // The player's ship (or mothership) with these content ids installed at a rarity, in the
    // order Armour, Engine, Thruster, Weapon (null: empty).
    private static void Installed(JToken ship, int rarity, params string[] ids)
    {
        // The rarity becomes a string key and replaces whatever that rarity held. A null id
        // becomes a JSON null, meaning an empty channel.
        ship["Upgrades"][rarity.ToString()] = new JObject { { "Armour", ids[0] }, { "Engine", ids[1] }, { "Thruster", ids[2] }, { "Weapon", ids[3] } };
    }

    /// <summary>
    /// Sorts the held ids into the two inventory lists by their golden prefix, replacing both
    /// lists.
    /// </summary>
    private static void Held(JObject player, params string[] schematics)
    {
        player["Inventory"]["SchematicList"] = new JArray(schematics.Where(id => !id.StartsWith("golden")));
        player["Inventory"]["SchematicGoldenList"] = new JArray(schematics.Where(id => id.StartsWith("golden")));
    }

    // The game started against the server for the player as edited, then the hangar, with the
    // upgrade screen set to the player's ship (or mothership).
    private static ShipUpgradeOverlay OpenUpgradeScreen(StandInServer server, Action<JObject> editPlayer, bool mothership = false)
    {
        GameStart.ToHub(server, editPlayer);
        // Registering before LoadScene lets the load run BuildHangar, so the overlay exists when
        // it is searched for right afterwards.
        EngineHost.RegisterScene("Hangar", BuildHangar);
        UnityEngine.SceneManagement.SceneManager.LoadScene("Hangar");
        var overlay = UnityEngine.Object.FindObjectOfType<ShipUpgradeOverlay>();
        overlay.SetShip(mothership ? User.Instance.GetMothership() : User.Instance.GetAllShips()[0]);
        return overlay;
    }

    private static Ship ShownShip(ShipUpgradeOverlay overlay)
    {
        // The overlay's private _currentShip, the ship later checks watch for changes made by
        // server responses.
        return Field<Ship>(overlay, "_currentShip");
    }

    private static SchematicButton Slot(ShipUpgradeOverlay overlay, string channel)
    {
        return overlay.transform.FindChild(channel).GetComponent<SchematicButton>();
    }

    private static AbilityUpgradeButton Ability(ShipUpgradeOverlay overlay)
    {
        return overlay.transform.FindChild("Ability").GetComponent<AbilityUpgradeButton>();
    }

    private static void ClickPurchase(Component slot)
    {
        slot.transform.FindChild("Purchase").GetComponent<tk2dUIItem>().Click();
    }

    // Each slot as "rarity:price:owned".
    private static string[] Slots(ShipUpgradeOverlay overlay)
    {
        // A slot shows the rarity after its highest filled one; for example, an installed
        // armour_02 makes Armour read rarity 3.
        return Channels.Select(c => Slot(overlay, c)).Select(s => s.Rarity + ":" + s.Price + ":" + (s.IsOwned ? "owned" : "not owned")).ToArray();
    }

    // The prompt on screen once it takes input.
    private static T ShownPrompt<T>() where T : Prompt
    {
        EngineSetup.RunUntil(() => UnityEngine.Object.FindObjectOfType<T>() != null && UnityEngine.Object.FindObjectOfType<T>().ConfirmButton.enabled);
        return UnityEngine.Object.FindObjectOfType<T>();
    }

    private static void NoPromptShown()
    {
        EngineSetup.RunUntil(() => UnityEngine.Object.FindObjectOfType<Prompt>() == null);
    }

    private static float BarFill(ShipUpgradeOverlay overlay, string bar)
    {
        return overlay.transform.FindChild("ShipStats").FindChild(bar).localScale.x;
    }

    private static string Coins()
    {
        return TopBar.Instance.transform.FindChild("Coins").GetComponent<TextMeshPro>().text;
    }

    [Fact]
    public void AShipHasItsContentsStatsWithItsUpgradesKeepsItsHealthOnUpdateAndGainsAbilitiesAlongThePathway()
    {
        using (var server = new StandInServer(0, EngineSetup.Root))
        {
            GameStart.ToHub(server, player =>
            {
                JToken ship = player["Ships"][0];
                // Armour is present at rarities 2 and 3, so it reaches level 3. Engine is present
                // only at 2, so it stops at level 2, and the other two channels sit at 1.
                ship["RarityUpgradeLevel"] = 3;
                Installed(ship, 2, "armour_02", "engine_02", null, null);
                Installed(ship, 3, "armour_03", null, null, null);
            });
            Ship ship = User.Instance.GetAllShips()[0];

            // Health 10 x base 10 + armour level 3 x 2; speed 5 + engine level 2 x 0.5; turning
            // 2 + level 1 x 0.25; damage 10 + level 1 x 1; cargo 4 + the rarity 3 step's 1.
            Assert.Equal(new[] { 106f, 6f, 2.25f, 11f }, new[] { ship.MaxHealth, ship.MaxSpeed, ship.MaxTurningSpeed, ship.MaxDamage });
            Assert.Equal(5, ship.CargoSlots);
            // A freshly started ship's health equals its maximum, 106.
            Assert.Equal(106f, ship.Health);
            Assert.Equal(new[] { "boost", "shields" }, ship.Abilities.Select(a => a.Id));

            // ParseShip with the same instance id updates the existing Ship. The lowered health
            // survives, while rarity 4 raises cargo to 6 and swaps boost for boost_mk2.
            ship.Health = 40f;
            User.Instance.ParseShip(new BountyStars.Api.State.Ships.Responses.ShipResponse
            {
                InstanceId = "ship-1",
                ContentId = "test_assaultling",
                RarityUpgradeLevel = 4,
                Upgrades = ship.Upgrades.ToDictionary(u => u.Key, u => new BountyStars.Api.State.Ships.Responses.ShipUpgradeLevelResponse { Armour = u.Value.Armour, Engine = u.Value.Engine })
            });
            Assert.Same(ship, User.Instance.GetAllShips()[0]);
            Assert.Equal(40f, ship.Health);
            Assert.Equal(6, ship.CargoSlots);
            Assert.Equal(new[] { "boost_mk2", "shields" }, ship.Abilities.Select(a => a.Id));
        }
    }

    [Fact]
    public void SetShipShowsEachSlotAtItsLowestEmptyRarityWithPriceAndOwnershipAndTheAbilityLockedUntilAllFourAreFilled()
    {
        using (var server = new StandInServer(0, EngineSetup.Root))
        {
            ShipUpgradeOverlay overlay = OpenUpgradeScreen(server, player =>
            {
                // Installed armour_02 plus held armour_03 put Armour at rarity 3, owned. Held
                // engine_02 makes Engine owned at 2. armour_01 does not count, and
                // golden_engine_01 neither replaces engine_02 nor makes a slot golden on this
                // ship.
                Installed(player["Ships"][0], 2, "armour_02", null, null, null);
                Held(player, "engine_02", "armour_03", "armour_01", "golden_engine_01");
            });

            Assert.Equal(new[] { "3:1200:owned", "2:500:owned", "2:500:not owned", "2:500:not owned" }, Slots(overlay));
            Assert.Equal(new[] { "armour_03", "engine_02" }, new[] { "Armour", "Engine" }.Select(c => Slot(overlay, c).SchematicID));
            Assert.Equal("1200", Slot(overlay, "Armour").transform.FindChild("Purchase").GetComponentInChildren<TextMeshPro>().text);
            Assert.Equal(new[] { "star_full", "star_full", "star_full", "star_empty" }, Slot(overlay, "Armour").GetComponentsInChildren<tk2dSprite>().Select(s => s.CurrentSpriteName));
            Assert.Equal(new[] { true, true, false, false }, Channels.Select(c => Slot(overlay, c).transform.FindChild("Owned").gameObject.activeSelf));
            Assert.False(Slot(overlay, "Armour").IsGolden);

            AbilityUpgradeButton ability = Ability(overlay);
            // Locked because only Armour is filled at rarity 2. It still shows rarity 2 and its
            // price of 1000.
            Assert.Equal(AbilityUpgradeButton.State.Locked, ability.ButtonState);
            Assert.Equal(new[] { 2, 1000 }, new[] { ability.Rarity, ability.Price });
            Assert.True(ability.transform.FindChild("Lock").gameObject.activeSelf);
            Assert.Equal("Ability", overlay.transform.FindChild("_abilityLabel").GetComponent<TextMeshPro>().text);

            // Icons: the held schematic's, else the content's for that rarity and type.
            MeshRenderer thrustersIcon = Slot(overlay, "Thrusters").transform.FindChild("Icon").GetComponent<MeshRenderer>();
            MeshRenderer abilityIcon = ability.transform.FindChild("Icon").GetComponent<MeshRenderer>();
            EngineSetup.RunUntil(() => thrustersIcon.material.mainTexture != null && abilityIcon.material.mainTexture != null);
            Assert.EndsWith("/assets/schematics/thrusters_02.png", thrustersIcon.material.mainTexture.name);
            Assert.EndsWith("/assets/abilities/shields.png", abilityIcon.material.mainTexture.name);

            // The armour channel, filled, slides its mask to 10; health shows 104 of 200.
            EngineHost.RunFor(1.1f);
            Assert.Equal(new[] { 10f, 0f, 0f, 0f }, Channels.Select(c => overlay.transform.FindChild(c + "Mask").localPosition.x));
            // 104 is base 100 plus 2 per armour level at level 2, over the full 200. The upgrade
            // bar stays at 0 while no slot is tapped.
            Assert.Equal(104f / 200f, BarFill(overlay, "max_health"), 4);
            Assert.Equal(0f, BarFill(overlay, "max_health_upgrade"));
        }
    }

    [Fact]
    public void AnOwnedSchematicConfirmedIsInstalledByTheServerAndTheScreenShowsItButANotOwnedOneOnlyPrompts()
    {
        using (var server = new StandInServer(0, EngineSetup.Root))
        {
            ShipUpgradeOverlay overlay = OpenUpgradeScreen(server, player => Held(player, "engine_02"));
            Ship ship = ShownShip(overlay);

            // Engine is owned at rarity 2, so the click opens a payment prompt with the
            // schematic's name and price.
            ClickPurchase(Slot(overlay, "Engine"));
            var payment = ShownPrompt<PromptPayment>();
            Assert.Equal(new[] { "Schematic Upgrade", "Install Drive Mk II?", "500" }, new[] { payment.TitleText.text, payment.MessageText.text, payment.PriceText.text });
            payment.ConfirmButton.Click();
            // Waits until the server's install reaches the ship's rarity 2 upgrades.
            EngineSetup.RunUntil(() => ship.Upgrades.ContainsKey(2) && ship.Upgrades[2].Engine == "engine_02");

            Assert.Contains("POST /ships/ship-1/upgrade", server.ApiCalls);
            // Coins stand at 700 after the 500 price, and the top bar's label shows the same.
            Assert.Equal(700, User.Instance.Profile.GetCoins());
            Assert.Equal("700", Coins());
            Assert.Empty(User.Instance.Inventory.ShipSchematics);
            // With engine_02 installed and used up, Engine moves on to rarity 3 at 1200, not
            // owned.
            Assert.Equal(new[] { "2:500:not owned", "3:1200:not owned", "2:500:not owned", "2:500:not owned" }, Slots(overlay));
            Assert.Equal(2, ship.GetUpgradeLevelForType(Ship.StatTypes.Engine));

            // The first prompt must close before the next click. A slot that is not owned only
            // explains itself: no payment prompt and no request.
            NoPromptShown();
            int calls = server.ApiCalls.Count;
            ClickPurchase(Slot(overlay, "Thrusters"));
            Assert.Equal("You don't own this schematic.", ShownPrompt<Prompt>().MessageText.text);
            Assert.Null(UnityEngine.Object.FindObjectOfType<PromptPayment>());
            Assert.Equal(calls, server.ApiCalls.Count);
        }
    }

    [Fact]
    public void TheUnlockedAbilityConfirmedIsBoughtThenTheUpgradeAnimationPlaysAndTheScreenRedraws()
    {
        using (var server = new StandInServer(0, EngineSetup.Root))
        {
            // All four channels filled at rarity 2 unlock the ability.
            ShipUpgradeOverlay overlay = OpenUpgradeScreen(server, player => Installed(player["Ships"][0], 2, "armour_02", "engine_02", "thrusters_02", "weapons_02"));
            Ship ship = ShownShip(overlay);
            Assert.Equal(AbilityUpgradeButton.State.Unlocked, Ability(overlay).ButtonState);

            ClickPurchase(Ability(overlay));
            var payment = ShownPrompt<PromptPayment>();
            Assert.Equal(new[] { "Ability Upgrade", "Install Shields?", "1000" }, new[] { payment.TitleText.text, payment.MessageText.text, payment.PriceText.text });
            payment.ConfirmButton.Click();
            EngineSetup.RunUntil(() => UnityEngine.Object.FindObjectOfType<ShipUpgradeAnimation>() != null);

            var animation = UnityEngine.Object.FindObjectOfType<ShipUpgradeAnimation>();
            // The purchase sets RarityUpgradeLevel to 2, adds shields, and leaves 200 coins after
            // the 1000 price. It also reports the ship-it achievement.
            Assert.Contains("POST /ships/ship-1/ability", server.ApiCalls);
            Assert.Equal(2, ship.RarityUpgradeLevel);
            Assert.Equal(new[] { "boost", "shields" }, ship.Abilities.Select(a => a.Id));
            Assert.Equal(new[] { "Assaultling", "Shields" }, animation.GetComponentsInChildren<TextMeshPro>().Select(t => t.text));
            Assert.Equal("200", Coins());
            Assert.Equal(GPGSids.achievement_ship_it, PlayGamesPlatform.Instance.ReportedAchievements.Last());
            // The screen waits for the animation.
            Assert.Equal(2, Ability(overlay).Rarity);

            // After the animation the ability moves to rarity 3 at 2500, locked until the rarity 3
            // slots fill. Every slot shows rarity 3, not owned, the label names the next reward,
            // and the grey-out is gone.
            EngineSetup.RunUntil(() => UnityEngine.Object.FindObjectOfType<ShipUpgradeAnimation>() == null);
            AbilityUpgradeButton ability = Ability(overlay);
            Assert.Equal(new[] { 3, 2500 }, new[] { ability.Rarity, ability.Price });
            Assert.Equal(AbilityUpgradeButton.State.Locked, ability.ButtonState);
            Assert.Equal("Extra cargo slot", overlay.transform.FindChild("_abilityLabel").GetComponent<TextMeshPro>().text);
            Assert.Equal(Enumerable.Repeat("3:1200:not owned", 4), Slots(overlay));
            Assert.False(MainController.Instance.PopupController.IsGreyOutVisible());
        }
    }

    [Fact]
    public void UpgradeLevelsStopAtTheFirstLevelWithoutTheStatAndRaritiesOutsideThePathwayGiveTheBaseAbility()
    {
        using (var server = new StandInServer(0, EngineSetup.Root))
        {
            GameStart.ToHub(server, player =>
            {
                JToken ship = player["Ships"][0];
                // A RarityUpgradeLevel of 0 reads back as 1. Rarity 3 has no armour, so armour
                // stops at 2, while engine, present at 2, 3 and 4, reaches 4. Thrusters, never
                // installed, stay at 1.
                ship["RarityUpgradeLevel"] = 0;
                Installed(ship, 2, "armour_02", "engine_02", null, null);
                Installed(ship, 3, null, "engine_03", null, null);
                Installed(ship, 4, "armour_04", "engine_04", null, null);
            });
            Ship ship = User.Instance.GetAllShips()[0];

            Assert.Equal(new[] { 2, 4, 1 }, new[] { Ship.StatTypes.Armour, Ship.StatTypes.Engine, Ship.StatTypes.Thrusters }.Select(ship.GetUpgradeLevelForType));
            Assert.Equal(1, ship.RarityUpgradeLevel);
            Assert.Equal(4, ship.CargoSlots);
            Assert.Equal(new[] { "boost" }, ship.Abilities.Select(a => a.Id));
            // Rarity 4 lies on the ability pathway and gives boost_mk2 with shields. Rarity 5 does
            // not and falls back to the base boost.
            Assert.Equal(new[] { "boost_mk2", "shields" }, ship.GetShipAbilitiesForRarity(4).Select(a => a.Id));
            Assert.Equal(new[] { "boost" }, ship.GetShipAbilitiesForRarity(5).Select(a => a.Id));

            // A dummy ship starts at its content's raw health, short of its maximum.
            Ship dummy = Ship.GenerateDummyShip("dummy", "test_assaultling");
            Assert.Equal(10f, dummy.Health);
            Assert.Equal(92f, dummy.GetDamageTaken());
        }
    }

    [Fact]
    public void TheAbilityCountsOnlySchematicsAtTheNextRarityALockedOneRepeatsTheInstructionsAndTheLastRarityShowsMaxLevel()
    {
        using (var server = new StandInServer(0, EngineSetup.Root))
        {
            ShipUpgradeOverlay overlay = OpenUpgradeScreen(server, player =>
            {
                JToken ship = player["Ships"][0];
                // Level 2 with every rarity 2 channel filled puts the ability at rarity 3.
                // armour_03 alone at that rarity leaves it locked and moves Armour on to 4 at
                // 2000.
                ship["RarityUpgradeLevel"] = 2;
                Installed(ship, 2, "armour_02", "engine_02", "thrusters_02", "weapons_02");
                Installed(ship, 3, "armour_03", null, null, null);
            });
            AbilityUpgradeButton ability = Ability(overlay);
            Assert.Equal(new[] { "4:2000:not owned", "3:1200:not owned", "3:1200:not owned", "3:1200:not owned" }, Slots(overlay));
            Assert.Equal(AbilityUpgradeButton.State.Locked, ability.ButtonState);
            Assert.Equal(3, ability.Rarity);

            int calls = server.ApiCalls.Count;
            // A locked ability only repeats the instructions: no payment prompt and no request.
            ClickPurchase(ability);
            Assert.Equal("Install all four schematics to unlock the ability.", ShownPrompt<Prompt>().MessageText.text);
            Assert.Null(UnityEngine.Object.FindObjectOfType<PromptPayment>());
            Assert.Equal(calls, server.ApiCalls.Count);

            // Every channel filled at 2, 3 and 4 with level 4 is the last rarity. RefreshShip
            // redraws the screen, after which purchase buttons hide and MaxLevel markers show.
            User.Instance.ParseShip(new BountyStars.Api.State.Ships.Responses.ShipResponse
            {
                InstanceId = "ship-1",
                ContentId = "test_assaultling",
                RarityUpgradeLevel = 4,
                Upgrades = Enumerable.Range(2, 3).ToDictionary(r => r, r => new BountyStars.Api.State.Ships.Responses.ShipUpgradeLevelResponse { Armour = "a", Engine = "e", Thruster = "t", Weapon = "w" })
            });
            overlay.RefreshShip();
            Assert.All(Channels.Select(c => Slot(overlay, c)), slot =>
            {
                Assert.Equal(4, slot.Rarity);
                Assert.False(slot.transform.FindChild("Purchase").gameObject.activeSelf);
                Assert.True(slot.transform.FindChild("MaxLevel").gameObject.activeSelf);
            });
            Assert.Equal(AbilityUpgradeButton.State.MaxLevel, ability.ButtonState);
            Assert.Equal(4, ability.Rarity);
            Assert.False(ability.transform.FindChild("Purchase").gameObject.activeSelf);
        }
    }

    [Fact]
    public void ASlotTapPreviewsItsOwnStatAtTheSlotsRarity()
    {
        using (var server = new StandInServer(0, EngineSetup.Root))
        {
            // With the player unedited, each preview below is computed at rarity 2.
            ShipUpgradeOverlay overlay = OpenUpgradeScreen(server, null);

            // Health 10 x base 10 + rarity 2 x 2 of 200; then damage 10 + 2 x 1 of 20.
            Slot(overlay, "Armour").Click();
            Assert.Equal(104f / 200f, BarFill(overlay, "max_health_upgrade"), 4);
            Slot(overlay, "Weapons").Click();
            // Tapping another slot clears the previous slot's preview bar.
            Assert.Equal(0f, BarFill(overlay, "max_health_upgrade"));
            Assert.Equal(12f / 20f, BarFill(overlay, "max_projectile_damage_upgrade"), 4);
            // Speed 5 + 2 x 0.5 of 10; turning 2 + 2 x 0.25 of 5.
            Slot(overlay, "Engine").Click();
            Assert.Equal(0.6f, BarFill(overlay, "max_max_speed_upgrade"), 4);
            Slot(overlay, "Thrusters").Click();
            // Thrusters previews turning only, 2.5 of 5, and clears the speed preview that Engine
            // left.
            Assert.Equal(new[] { 0.5f, 0f }, new[] { BarFill(overlay, "max_turning_speed_upgrade"), BarFill(overlay, "max_max_speed_upgrade") });
        }
    }

    [Fact]
    public void TheMothershipInstallsGoldenSchematicsAndBuysItsAbilityThroughItsOwnCallsAndTheFourthInstallAnnouncesTheAbility()
    {
        using (var server = new StandInServer(0, EngineSetup.Root))
        {
            ShipUpgradeOverlay overlay = OpenUpgradeScreen(server, player =>
            {
                // 2000 coins, less the install and the ability, leave the 500 checked at the end.
                player["Profile"]["SoftCurrency"] = 2000;
                // Three golden channels at rarity 2 leave only Engine empty. For the mothership,
                // the held golden engine is chosen over engine_02 and every slot shows golden.
                Installed(player["Mothership"], 2, "golden_armour", null, "golden_thrusters", "golden_weapons");
                Held(player, "engine_02", "golden_engine_01");
            }, true);
            Ship mothership = ShownShip(overlay);
            Assert.All(Channels.Select(c => Slot(overlay, c)), slot => Assert.True(slot.IsGolden && slot.transform.FindChild("GoldenFrame").gameObject.activeSelf));
            Assert.Equal("golden_engine_01", Slot(overlay, "Engine").SchematicID);

            // This fourth install unlocks the ability and announces it in a prompt, which must be
            // confirmed and closed before the ability is clicked.
            ClickPurchase(Slot(overlay, "Engine"));
            ShownPrompt<PromptPayment>().ConfirmButton.Click();
            Assert.Equal("Ability upgrade unlocked!", ShownPrompt<Prompt>().MessageText.text);
            Assert.Contains("POST /mothership/upgrade", server.ApiCalls);
            Assert.Equal("golden_engine_01", mothership.Upgrades[2].Engine);
            // The golden schematic is spent, while engine_02 stays in the inventory.
            Assert.Equal(new[] { "engine_02" }, User.Instance.Inventory.ShipSchematics.Select(s => s.Id));
            Assert.Equal(GPGSids.achievement_gold_standard, PlayGamesPlatform.Instance.ReportedAchievements.Last());
            Assert.Equal(AbilityUpgradeButton.State.Unlocked, Ability(overlay).ButtonState);
            ShownPrompt<Prompt>().ConfirmButton.Click();
            NoPromptShown();

            ClickPurchase(Ability(overlay));
            ShownPrompt<PromptPayment>().ConfirmButton.Click();
            // The ability moving on to rarity 3 shows the purchase went through. The mothership is
            // still the same object the User holds.
            EngineSetup.RunUntil(() => Ability(overlay).Rarity == 3);
            Assert.Contains("POST /mothership/ability", server.ApiCalls);
            Assert.Same(mothership, User.Instance.GetMothership());
            Assert.Equal(2, mothership.RarityUpgradeLevel);
            Assert.Equal(500, User.Instance.Profile.GetCoins());
        }
    }

    [Fact]
    public void DeletingAHeldSchematicInTheInventoryRedrawsTheScreenAtOnceAndBackLeavesForTheShipUpgradeUI()
    {
        using (var server = new StandInServer(0, EngineSetup.Root))
        {
            ShipUpgradeOverlay overlay = OpenUpgradeScreen(server, player =>
            {
                Installed(player["Ships"][0], 2, "armour_02", null, null, null);
                Held(player, "engine_02", "golden_engine_01");
            });
            // Lets the opening redraw and the mask slides settle before the inventory is used.
            EngineHost.RunFor(1.1f);
            Assert.True(Slot(overlay, "Engine").IsOwned);

            overlay.transform.FindChild("InventoryButton").GetComponent<tk2dUIItem>().Click();
            Transform entries = overlay.transform.FindChild("SchematicInventory").FindChild("Entries");
            Assert.True(entries.parent.gameObject.activeInHierarchy);
            // Only Drive Mk II is listed, though golden_engine_01 is held as well.
            Assert.Equal(new[] { "Drive Mk II" }, entries.GetComponentsInChildren<TextMeshPro>().Select(t => t.text));

            // Clicking the entry deletes it on the server. Engine then loses ownership at once,
            // Armour's mask stays at 10, and no mask gets a tween.
            entries.GetComponentInChildren<tk2dUIItem>().Click();
            EngineSetup.RunUntil(() => !Slot(overlay, "Engine").IsOwned);
            Assert.Contains("POST /inventory/delete", server.ApiCalls);
            Assert.Equal(new[] { "golden_engine_01" }, User.Instance.Inventory.ShipSchematics.Select(s => s.Id));
            Assert.Equal(10f, overlay.transform.FindChild("ArmourMask").localPosition.x);
            Assert.All(Channels, c => Assert.Null(overlay.transform.FindChild(c + "Mask").GetComponent<LeanTween>()));
            // The list's entries are gone only after one more frame.
            EngineHost.RunFrame();
            Assert.Empty(entries.GetComponentsInChildren<TextMeshPro>());

            // Close hides only the inventory. Back then hides the whole screen and shows
            // _shipUpgradeUI.
            entries.parent.FindChild("CloseButton").GetComponent<tk2dUIItem>().Click();
            Assert.False(entries.parent.gameObject.activeSelf);
            overlay.transform.FindChild("BackButton").GetComponent<tk2dUIItem>().Click();
            Assert.False(overlay.gameObject.activeSelf);
            Assert.True(Field<GameObject>(overlay, "_shipUpgradeUI").activeSelf);
        }
    }
}
