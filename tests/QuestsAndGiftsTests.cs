/*
 * Tests the user model against a local server once the game has reached the hub. The cases cover
 * quest progress and completion alerts, stamp books, starter pack order and expiry, and the names
 * and drawing of gift and reward items. Quest and QuestsUpdateResponse objects are built in code
 * and passed to QuestController or User the way server answers would be. Pack builds starter pack
 * JSON that is put into the new player before login. The last test needs no server and reads names
 * from the shipped content file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BountyStars.Api.State.Messages.Responses;
using BountyStars.Api.State.Quests;
using BountyStars.Api.State.Quests.Responses;
using BountyStars.UserModel;
using Newtonsoft.Json.Linq;
using Popups;
using UnityEngine;
using Xunit;

public class QuestsAndGiftsTests
{
    /// <summary>
    /// Every listed objective starts at count 0 and incomplete.
    /// </summary>
    private static QuestResponse Quest(string id, QuestState state, params string[] objectives)
    {
        return new QuestResponse
        {
            ContentId = id,
            State = state,
            Objectives = objectives.ToDictionary(o => o, o => new QuestObjectivesResponse { Count = 0, Complete = false })
        };
    }

    private static JObject Pack(string id, DateTimeOffset unlocked, DateTimeOffset? expiry = null)
    {
        // The expiry key is written only when an expiry is given, and the queued packs below leave
        // it out.
        var pack = new JObject { { "ContentId", id }, { "UnlockedDate", unlocked } };
        if (expiry.HasValue)
            pack["ExpiryDate"] = expiry.Value;
        return pack;
    }

    [Fact]
    public void QuestsComeFromTheResponseThenContentAndCountedObjectivesCompleteThemWithOneAlert()
    {
        using (var server = new StandInServer(0, EngineSetup.Root))
        {
            GameStart.ToHub(server);
            // In the seed's first quest, defeat_3_crew stands at 1 and is not complete, while
            // visit_shop is complete.
            UserQuest first = User.Instance.GetCurrentQuest();
            Assert.Equal("First Blood", first.CmsDef.Title);
            Assert.Equal(UserQuest.State.Incomplete, first.ProgressState);
            Assert.Equal(1, first.GetObjectiveWithId("defeat_3_crew").Count);
            Assert.False(first.IsObjectiveComplete("defeat_3_crew"));
            Assert.True(first.IsObjectiveComplete("visit_shop"));

            // The server collects the first quest; the next one starts from content.
            QuestController.ShipUpgraded(new QuestsUpdateResponse { Quests = new List<QuestResponse> { Quest("quest_001", QuestState.Collected) } });
            // Once quest_001 is collected, the current quest is quest_002, built from content with
            // two objectives.
            UserQuest next = User.Instance.GetCurrentQuest();
            Assert.Equal("quest_002", next.CmsId);
            Assert.Equal(new[] { "install_schematic", "upgrade_ability" }, next.QuestObjectives.Keys);
            Assert.False(next.AreAllObjectivesComplete());

            // A null response gives no quests, so the client counts the upgrade itself:
            // install_schematic goes to 1 and completes. The ability upgrade then completes the
            // quest and shows one alert.
            QuestController.ShipUpgraded(null);
            Assert.Equal(1, next.GetObjectiveWithId("install_schematic").Count);
            Assert.True(next.IsObjectiveComplete("install_schematic"));
            Assert.Equal(UserQuest.State.Incomplete, next.ProgressState);
            QuestController.ShipAbilityUpgraded(null);
            Assert.Equal(UserQuest.State.Complete, next.ProgressState);

            var alert = UnityEngine.Object.FindObjectOfType<Prompt>();
            Assert.Equal("Quest complete: Refit", alert.MessageText.text);
            EngineHost.RunFor(0.2f);
            alert.ConfirmButton.Click();
            EngineHost.RunFor(0.3f);
            // Asking for the alert again after it has been confirmed shows nothing.
            QuestController.ShowCompletionAlertWhenAvailable();
            Assert.Null(UnityEngine.Object.FindObjectOfType<Prompt>());
        }
    }

    [Fact]
    public void TheNextQuestWaitsForItsRequiredQuestToBeCollectedAndServerCountsAreNotCountedAgain()
    {
        using (var server = new StandInServer(0, EngineSetup.Root))
        {
            // quest_001 starts Complete but not Collected, so quest_002 cannot start yet. The
            // upgrade keeps the same current quest and shows its completion alert.
            GameStart.ToHub(server, player => player["Quests"][0]["State"] = "Complete");
            UserQuest first = User.Instance.GetCurrentQuest();
            Assert.Equal("quest_001", first.CmsId);
            QuestController.ShipUpgraded(null);
            Assert.Same(first, User.Instance.GetCurrentQuest());
            Assert.Equal("Quest complete: First Blood", UnityEngine.Object.FindObjectOfType<Prompt>().MessageText.text);

            User.Instance.ParseQuestsUpdateResponse(new QuestsUpdateResponse { Quests = new List<QuestResponse> { Quest("quest_001", QuestState.Collected) } });
            Assert.Equal("quest_002", User.Instance.GetCurrentQuest().CmsId);

            // The server counted this upgrade and sent the quest back as it stands.
            QuestController.ShipUpgraded(new QuestsUpdateResponse { Quests = new List<QuestResponse> { Quest("quest_002", QuestState.Incomplete, "install_schematic", "upgrade_ability") } });
            // The response's count of 0 stands, and the client adds no count of its own on top of
            // it.
            UserQuest next = User.Instance.GetCurrentQuest();
            Assert.Equal(0, next.GetObjectiveWithId("install_schematic").Count);
            Assert.False(next.IsObjectiveComplete("install_schematic"));
        }
    }

    [Fact]
    public void StampBooksComeFromTheResponseLinkedToTheirContent()
    {
        using (var server = new StandInServer(0, EngineSetup.Root))
        {
            GameStart.ToHub(server);
            // The daily_book stamp book comes from the user response with DateReached 2 and reward
            // 1 collected, and it is linked to its content definition.
            UserStampBook book = User.Instance.StampBooks["daily_book"];
            Assert.Equal(2, book.DateReached);
            Assert.Equal(new[] { 1 }, book.CollectedRewards.Keys);
            Assert.Equal("Daily Stamps", book.CMSDef.Title);
            Assert.Equal(2, book.CMSDef.Rewards.Length);
        }
    }

    [Fact]
    public void AnExpiredPackGivesWayToTheEarliestStartedQueuedPackAndLevelsUnlockPacks()
    {
        // now is read once so that each date below is an exact offset from it and can be compared
        // with Equal.
        var now = DateTimeOffset.Now;
        using (var server = new StandInServer(0, EngineSetup.Root))
        {
            GameStart.ToHub(server, player => player["StarterPacks"] = new JObject
            {
                { "CurrentStarterPack", Pack("starter_pack_01", now.AddHours(-80), now.AddHours(-8)) },
                { "QueuedStarterPacks", new JArray(Pack("starter_pack_01", now.AddHours(-10)), Pack("starter_pack_01", now.AddHours(-20)), Pack("starter_pack_01", now.AddHours(-100)), Pack("starter_pack_01", now.AddHours(10))) }
            });
            StarterPacksData packs = User.Instance.StarterPacks;
            StarterPackData current = packs.Current;
            // The current pack expired 8 hours ago. From the queue at -10, -20, -100 and +10
            // hours, the pack at -20 becomes current and expires 72 hours after its start, at +52,
            // while the other three stay queued.
            Assert.Equal(now.AddHours(-20), current.StartDate);
            Assert.Equal(now.AddHours(52), current.ExpiryDate);
            Assert.Equal(3, packs.Queued.Count);

            // Removing the current pack promotes the one that started at -10. The queue keeps the
            // other two in order, -100 then +10.
            packs.RemoveCurrent();
            Assert.Equal(now.AddHours(-10), packs.Current.StartDate);
            Assert.Equal(new[] { now.AddHours(-100), now.AddHours(10) }, packs.Queued.Select(p => p.StartDate));

            // AddStarterPacksPerLevel(2) appends a Starter Pack at the end of the queue that
            // starts now and lasts 72 hours.
            packs.AddStarterPacksPerLevel(2);
            StarterPackData unlocked = packs.Queued.Last();
            Assert.Equal("Starter Pack", unlocked.CmsData.Name);
            Assert.Equal(TimeSpan.FromHours(72), unlocked.ExpiryDate - unlocked.StartDate);
            // The start is checked to within a minute because it is read from the clock during the
            // call.
            Assert.True(Math.Abs((unlocked.StartDate - DateTimeOffset.Now).TotalMinutes) < 1);
        }
    }

    [Fact]
    public void GiftItemsShowCurrencyAmountsAndContentNamesStarsAndDownloadedIcons()
    {
        using (var server = new StandInServer(0, EngineSetup.Root))
        {
            GameStart.ToHub(server);
            // A message carrying 250 coins and crew 002. Each item is a fresh copy of the built
            // prefab, set up for one reward type.
            var message = new Message(new MessageResponse { Id = "m1", MessageText = "gift", SoftCurrency = 250, Crew = new[] { "002" } });
            MessageItem prefab = EngineData.BuildMessageItem();

            MessageItem coins = UnityEngine.Object.Instantiate(prefab);
            coins.Init(message, MessageItem.Type.SoftCurrency);
            // The amount is coloured text followed by the currency name, and the sprite is that
            // currency's icon.
            Assert.Equal("<color=#FFCC00FF>250</color> Coins", coins.GetComponentInChildren<TMPro.TextMeshPro>().text);
            Assert.Equal("icon_coins", coins.transform.FindChild("Currency").GetComponent<tk2dSprite>().CurrentSpriteName);

            MessageItem crew = UnityEngine.Object.Instantiate(prefab);
            crew.Init(message, MessageItem.Type.Crew, "002");
            Assert.Equal("Vega", crew.GetComponentInChildren<TMPro.TextMeshPro>().text);
            // Crew 002 shows two full stars out of five.
            Assert.Equal(new[] { "star_full", "star_full", "star_empty", "star_empty", "star_empty" },
                Enumerable.Range(0, 5).Select(i => crew.transform.FindChild("Star" + i).GetComponent<tk2dSprite>().CurrentSpriteName));

            var icon = crew.transform.FindChild("Icon");
            // The icon stays hidden until its texture has downloaded from the server's crew asset
            // path, and then it turns on.
            Assert.False(icon.gameObject.activeSelf);
            EngineSetup.RunUntil(() => icon.gameObject.activeSelf);
            Assert.EndsWith("/assets/crew/002_icon.png", icon.GetComponent<MeshRenderer>().material.mainTexture.name);
        }
    }

    [Fact]
    public void ItemsWithoutANameShowTheirKindAndShipsShowTheFirstRarity()
    {
        using (var server = new StandInServer(0, EngineSetup.Root))
        {
            GameStart.ToHub(server);
            var message = new Message(new MessageResponse { Id = "m1", MessageText = "gift" });
            MessageItem prefab = EngineData.BuildMessageItem();
            MessageItem xp = UnityEngine.Object.Instantiate(prefab);
            xp.Init(message, MessageItem.Type.XpItem, "xp_small");
            MessageItem ship = UnityEngine.Object.Instantiate(prefab);
            ship.Init(message, MessageItem.Type.Ship, "test_assaultling");
            MessageItem schematic = UnityEngine.Object.Instantiate(prefab);
            schematic.Init(message, MessageItem.Type.GoldenSchematic, "golden_engine_01");

            // The XP item and the golden schematic are labelled by their kind, the ship by its
            // content name. Their full stars count 1, 1 and 2.
            Assert.Equal(new[] { "XP Item", "Assaultling", "Golden Schematic" }, new[] { xp, ship, schematic }.Select(i => i.GetComponentInChildren<TMPro.TextMeshPro>().text));
            Assert.Equal(new[] { 1, 1, 2 }, new[] { xp, ship, schematic }.Select(i => i.GetComponentsInChildren<tk2dSprite>(true).Count(star => star.CurrentSpriteName == "star_full")));
            var icon = xp.transform.FindChild("Icon").gameObject;
            EngineSetup.RunUntil(() => icon.activeSelf && ship.transform.FindChild("Icon").gameObject.activeSelf && schematic.transform.FindChild("Icon").gameObject.activeSelf);
            Assert.EndsWith("/assets/items/xp_small.png", icon.GetComponent<MeshRenderer>().material.mainTexture.name);
        }
    }

    [Fact]
    public void RewardItemsAreNamedFromContent()
    {
        // Only a fresh engine is needed here: the content is parsed from the shipped file, with no
        // server and no login.
        EngineSetup.Fresh();
        var content = new CMS.CMSData((Dictionary<string, object>)MiniJSON.Json.Deserialize(
            System.IO.File.ReadAllText(System.IO.Path.Combine(EngineSetup.Root, "src", "StreamingAssets", "cms_data.json"))));
        var crew = new RewardItemData { ItemType = RewardItemData.Type.CrewMember, CrewMember = content.CrewMemberDefinitionData["002"] };
        var ship = new RewardItemData { ItemType = RewardItemData.Type.Ship, Ship = content.PlayerShipsData["test_assaultling"] };
        var xp = new RewardItemData { ItemType = RewardItemData.Type.ExperienceItem, ExperienceItem = content.XpItemData["xp_small"] };
        // Reward items take their names from their content definitions, so the XP item reads
        // "Training Manual" here, while the gift item showed "XP Item".
        Assert.Equal(new[] { "Vega", "Assaultling", "Training Manual" }, new[] { crew, ship, xp }.Select(r => r.GetItemName()));
    }
}
