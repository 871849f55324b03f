/*
 * Drives the map and the rooms its nodes lead to through real scene objects: map generation, node
 * clicks and save/load, the boss clear that moves the run up a floor, the event node's scene roll,
 * mystery event choices and their conditions, the four treasure room games, and the abyss level
 * tiers. Each test makes the run with NewRun first and then builds the scene it needs with
 * MapScene, MysteryScene, TreasureRoom or BareTreasureRoom, since those objects read the run as
 * they are made (the mystery manager picks its event as soon as it exists). Host then steps frames
 * until the expected UI state or scene appears, SceneAfterFade reports the scene reached, and Load
 * reads back what was saved under slot 0. Static state a test depends on, such as the tracker's
 * previous node type or Random's generator, is set by reflection before the scene runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Map;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Saves are read back under slot 0: the keys used with Load end in 0, as in Progress_0.
/// </summary>
public class MapEventTests : GameTest
{
    /// <summary>The boot scene's GameDataManager (its Start boots the game, so it stays off) with a run made as the game makes it.</summary>
    static GameDataManager NewRun(StageSO stage = null, params RelicSO[] relics)
    {
        // The character's own relic, id 20001, is owned from the start, so the cup game test
        // expects it never to be offered.
        var relic = Relic(20001, eObjectRarity.Common);
        // The relic pool is the given relics plus the starting one; 50 is the max hp the condition
        // cases reckon with (11 hp is 22% of 50).
        return NewRunFor(CharacterOf(50, relic), stage, g => Set(g, "relicSOList", relics.Append(relic).ToList()));
    }

    /// <summary>The map scene: MapManager with its MapView of MapNodes, and the tracker.</summary>
    static MapView MapScene()
    {
        // Each node prefab carries its own Image, tinted by node state, and a child circle Image
        // that MapNode reads as visitedCircle.
        var nodePrefab = Host.Prefab("Node", typeof(MapNode), typeof(Image));
        var circle = new GameObject("Circle").AddComponent<Image>();
        circle.transform.SetParent(nodePrefab.transform);
        Set(nodePrefab.GetComponent<MapNode>(), "image", nodePrefab.GetComponent<Image>());
        Set(nodePrefab.GetComponent<MapNode>(), "visitedCircle", circle);
        var view = Make<MapView>(v => Set(v, "nodePrefab", nodePrefab.GetComponent<MapNode>()));
        // Nodes are placed under the view's own transform, so GetComponentsInChildren on the view
        // finds every node the view made.
        Set(view, "nodeParent", view.transform);
        // The manager and the tracker are both given this same view.
        Make<MapManager>(m => Set(m, "view", view));
        Make<MapPlayerTracker>(t => t.view = view);
        return view;
    }

    /// <summary>
    /// Every relic gets a sprite named after its id, so sprites differ between relics and
    /// AssertRelicGivenAndBackToMap can find the relic a game showed by its SpawnSprite.
    /// </summary>
    static RelicSO Relic(int id, eObjectRarity rarity) => Item<RelicSO>(id, rarity, r => { Set(r, "effect", new GoldBonusEffect()); Set(r, "spawnSprite", new Sprite { name = "Relic" + id }); });

    static UIBattleTurnPanel TurnPanel() => UI<UIBattleTurnPanel>(t =>
    {
        t.onTurnSequenceComplete = new UnityEngine.Events.UnityEvent(); // a serialized UnityEvent is never null in the engine
        Wire(t);
    });

    static string SceneAfterFade()
    {
        // Waits up to 300 frames for the scene to change; on a timeout the unchanged name is
        // returned, and the caller's scene assertion fails showing it.
        string before = ActiveScene;
        Host.RunUntil(() => ActiveScene != before, 300);
        return ActiveScene;
    }

    [Fact]
    public void NewRunGetsMapFirstRowEntersItsSceneAndMapSurvivesSaveAndLoad()
    {
        var gdm = NewRun();
        var view = MapScene();
        // Three frames are given for the map to be generated and drawn before mapDataSave is read.
        Host.Frames(3);
        var map = gdm.mapDataSave;
        Assert.NotNull(map);
        // The highest row must hold exactly one node, and it must be the boss; Single fails if the
        // top row has more than one.
        int last = map.nodes.Max(n => n.point.y);
        Assert.Equal(NodeType.Boss, map.nodes.Single(n => n.point.y == last).nodeType);
        foreach (var node in map.nodes) // each node leads on to the next row, and each past the first is reached
        {
            // On the last row outgoing is empty; on every row below it a node has at least one
            // link.
            Assert.Equal(node.point.y < last, node.outgoing.Count > 0);
            // Links only ever lead exactly one row up and never skip a row.
            Assert.All(node.outgoing, p => Assert.Equal(node.point.y + 1, map.GetNode(p).point.y));
            // Every node past row 0 has at least one parent, and no row-0 node has one.
            Assert.Equal(node.point.y > 0, map.nodes.Any(n => n.outgoing.Contains(node.point)));
        }
        // One MapNode is drawn per map node.
        var nodes = view.GetComponentsInChildren<MapNode>();
        Assert.Equal(map.nodes.Count, nodes.Length);
        Assert.All(nodes, n => Assert.Equal(n.Node.point.y == 0 ? Color.white : Color.gray, Get<Image>(n, "image").color)); // attainable, else greyed (locked)

        // Clicking a row-1 node before any row-0 node is entered is ignored, so the path stays
        // empty.
        nodes.First(n => n.Node.point.y == 1).OnPointerClick(null);
        Assert.Empty(map.path);

        var first = nodes.First(n => n.Node.point.y == 0);
        // Entering a row-0 node records its point in the path and starts the fade to the next
        // scene.
        first.OnPointerClick(null);
        // The test expects the battle scene whichever row-0 node comes first, with currentNode
        // then holding that node's type.
        Assert.Equal("02_Battle", SceneAfterFade());
        Assert.Equal(first.Node.nodeType, gdm.currentNode);
        Assert.Equal(new[] { first.Node.point }, map.path);

        gdm.mapDataSave = null; // a restart: the map comes back from the save
        // With mapDataSave cleared, the second map scene must restore the map from the save, so
        // points, types and path are compared with the first one.
        view = MapScene();
        Host.Frames(3);
        Assert.Equal(map.path, gdm.mapDataSave.path);
        // Nodes are compared as (point, type) pairs in order, so a reordered or retyped node fails
        // the check.
        Assert.Equal(map.nodes.Select(n => (n.point, n.nodeType)), gdm.mapDataSave.nodes.Select(n => (n.point, n.nodeType)));
        var shown = view.GetComponentsInChildren<MapNode>().Single(n => n.Node.point == first.Node.point);
        Assert.Equal((Color.white, false), (Get<Image>(shown, "image").color, Get<Image>(shown, "visitedCircle").gameObject.activeSelf)); // attainable
        // Exceptions thrown during frames are looked for in Host.Log, as lines starting with
        // Exception:.
        Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception:"));
    }

    [Fact]
    public void ClearedBossTakesTheRunUpAFloorWithANewMap()
    {
        var gdm = NewRun();
        // The floor-1 stage list holds only this stage, so the next floor's stage can only be
        // floor2Stage.
        var floor2Stage = Asset<StageSO>();
        Set(gdm.FloorSO, "_floor1DataList", new List<StageSO> { floor2Stage });
        var boss = new Node { point = new Vector2Int(2, 15), nodeType = NodeType.Boss, blueprintName = "Boss_1" };
        // A saved path ending on the boss with preClearCheck set is taken as a cleared boss as
        // soon as the map scene runs.
        gdm.mapDataSave = new Map.Map { path = { boss.point }, preClearCheck = true };
        gdm.mapDataSave.nodes.Add(boss);
        // Level 17 is the tier at which FloorHeal changes in the tier test below, so it shapes the
        // healed hp checked next.
        gdm.AbyssLevelManager.SetAbyssLevel(17);
        // The run enters the new floor with 10 of its 50 hp.
        gdm.stageProgressData.saveStats.SetCurrentHp(10);
        MapScene();
        Host.Frame();

        // The floor index goes from 0 to 1 after the single frame.
        Assert.Equal(1, gdm.stageProgressData.currentFloor);
        // The healed hp is read from the saved progress, not only from memory.
        Assert.Equal(45, Load<StageProgressData>(gdm.GetSaveKey(SaveKey.Progress) + 0).saveStats.CurrentHp); // 10 + 70% of 50
        Assert.Same(floor2Stage, gdm.currentStageSO);
        // A new map replaces the cleared one: its path is empty and its first node is a fight, and
        // the saved map under slot 0 also has an empty path.
        Assert.Empty(gdm.mapDataSave.path);
        Assert.Equal(NodeType.Enemy, gdm.mapDataSave.nodes.First().nodeType);
        Assert.Empty(Load<Map.Map>(gdm.GetSaveKey(SaveKey.Map) + 0).path);
    }

    /// <summary>
    /// Each case leaves one counter high and the others at 0; the last one stores outcome 2 in
    /// preRandomEventIndex and expects the treasure room even though the battle counter is high.
    /// </summary>
    [Theory]
    [InlineData(8, 0, 0, -1, "02_Battle")]
    [InlineData(0, 100, 0, -1, "05_SchoolShop")]
    [InlineData(0, 0, 34, -1, "04_TreasureRoom")]
    [InlineData(0, 0, 0, -1, "07_MysteryEvent")]
    [InlineData(8, 0, 0, 2, "04_TreasureRoom")] // a stored outcome is replayed, no new roll
    public void EventNodeRollsItsSceneFromTheCounters(int battle, int store, int reward, int stored, string scene)
    {
        var gdm = NewRun();
        // _preNodeType is static, so it carries over between tests unless set; here the previous
        // node is set to a fight.
        SetStatic(typeof(MapPlayerTracker), "_preNodeType", NodeType.Enemy);
        var progress = gdm.stageProgressData;
        (progress.randomEventBattlePoint, progress.randomEventStorePoint, progress.randomEventRewardPoint) = (battle, store, reward);
        // One event node on row 0 and no path, so that node is the only one on the map and it is
        // attainable.
        gdm.mapDataSave = new Map.Map { preRandomEventIndex = stored };
        gdm.mapDataSave.nodes.Add(new Node { point = new Vector2Int(2, 0), nodeType = NodeType.Event, blueprintName = "Event" });
        var view = MapScene();
        Host.Frame();

        // Clicking the only node rolls its scene from the counters (or replays the stored
        // outcome).
        view.GetComponentInChildren<MapNode>().OnPointerClick(null);
        Assert.Equal(scene, SceneAfterFade());
        // The store counter rises by one on every roll, the replayed one included, but when the
        // shop is chosen it ends at 1 (100 in, 1 out).
        Assert.Equal(scene == "05_SchoolShop" ? 1 : store + 1, progress.randomEventStorePoint);
    }

    /// <summary>The mystery event scene: its managers and one scene of two answers for the event the stage offers.</summary>
    static (MysteryEventManager, Button exit, Button[] answers, UIMysteryEventPanel notice, Button catcher) MysteryScene(RelicManager relics = null)
    {
        // The singleton instance is static and outlives earlier tests, so it is cleared before the
        // analytics manager is made again.
        SetStatic(typeof(SingletonPass<UGSAnalyticsManager>), "instance", null);
        Make<UGSAnalyticsManager>();
        // relics may be null; only the challenge test passes a RelicManager, into which the lent
        // relic goes.
        var manager = Make<MysteryEventManager>(m => Set(m, "relicMgr", relics));
        var scene = UI<MysterySceneData>(d =>
        {
            // uiID 7 is the id the Event helper gives every event, and this is the only scene data
            // in sceneDataList.
            Set(d, "uiID", 7);
            (d.backgroundImages, d.objectImages) = (new Image[0], new Image[0]);
            (d.descriptionGroup, d.descriptionTextTMP) = (UI<CanvasGroup>(), UI<TextMeshProUGUI>());
        });
        var answers = new GameObject("Answers", typeof(RectTransform));
        // Two answer buttons under answer2Panel, matching the two choices every event in these
        // tests has; answer3Panel stays empty.
        var buttons = new[] { 0, 1 }.Select(_ => UI<MysteryAnswerBtn>(b =>
        {
            b.gameObject.AddComponent<Button>();
            (b.btnHoverImg, b.btnCG, b.btnTxt) = (UI<Image>(), UI<CanvasGroup>(), UI<TextMeshProUGUI>());
        }, answers.transform).GetComponent<Button>()).ToArray();
        // exit returns to the map; catcher is the click on a shown result, which the challenge
        // test uses to start the fight.
        var (exit, catcher) = (UI<Button>(), UI<Button>());
        var notice = UI<UIMysteryEventPanel>(p => Wire(p));
        // One deck list panel serves both the removal pick and the info view.
        var deckPanel = UI<UIDeckListPanel>(p => { Set(Wire(p), "scrollVisual", Visuals()); Set(p, "itemSlotPrefab", UI<UIDeckItemSlot>(s => Wire(s, 0, typeof(DescriptionHandler)))); });
        var resultPanel = UI<UIResultDeckListPanel>(r =>
        {
            Set(Wire(r), "relicAcquisitionSlot", UI<UIBRPRelicListItem>(i => Wire(i, 1, typeof(DescriptionHandler))));
            Set(r, "scrollVisual", Visuals());
            Set(r, "removeDeckSlotItem", UI<RemoveDeckSlotItem>(i => Wire(i, 3)));
        });
        // The UI manager ties together the turn banner, the event manager, the notice panel, the
        // one scene data, the answers, the result parts and the deck panels.
        Make<MysteryEventUIManager>(m =>
        {
            Set(m, "uiTurnPanel", TurnPanel());
            Set(m, "mysteryEventMgr", manager);
            Set(m, "uiMysteryEventPanel", notice);
            Set(m, "sceneDataList", new List<MysterySceneData> { scene });
            Set(m, "answer2Panel", answers);
            Set(m, "answer3Panel", new GameObject("Answers3"));
            Set(m, "resultCG", UI<CanvasGroup>());
            Set(m, "resultTxt", UI<TextMeshProUGUI>());
            Set(m, "exitBtn", exit);
            Set(m, "resultClickCatcher", catcher);
            Set(m, "uiDeckListPanel", deckPanel);
            Set(m, "info_uiDeckListPanel", deckPanel);
            Set(m, "uiResultDeckPanel", resultPanel);
        });
        return (manager, exit, buttons, notice, catcher);
    }

    /// <summary>
    /// Each event gets uiID 7, matching MysteryScene's only scene data, and no background or object
    /// sprites.
    /// </summary>
    static MysteryEventSO Event(params MysteryEventChoice[] choices) => Asset<MysteryEventSO>(e =>
    {
        Set(e, "uiID", 7);
        Set(e, "backgroundImages", new Sprite[0]);
        Set(e, "objectImages", new Sprite[0]);
        Set(e, "eventchoices", choices.ToList());
    });

    /// <summary>
    /// All events go in the weight-0 list and the other two lists are empty, so selection can only
    /// draw from these.
    /// </summary>
    static StageSO StageWith(params MysteryEventSO[] events)
    {
        var none = new List<MysteryEventSO>();
        return Asset<StageSO>(s => { Set(s, "weight0Events", events.ToList()); Set(s, "weight1Events", none); Set(s, "weight2Events", none); });
    }

    /// <summary>
    /// The click is sent only after both waits succeed; a timeout on either fails the test at that
    /// wait.
    /// </summary>
    static void Choose(Button exit, Button[] answers, int choice)
    {
        Assert.True(Host.RunUntil(() => !exit.gameObject.activeSelf, 300)); // the turn panel is done, the scene plays
        Assert.True(Host.RunUntil(() => answers[0].interactable, 300));
        answers[choice].onClick.Invoke();
    }

    [Theory]
    [InlineData(0, 50, "")]
    [InlineData(1, 0, "제거할 부적이 없습니다.")] // nothing to remove: a notice, and the event still ends
    public void MysteryEventChoiceAppliesItsEffectAndSavesTheRun(int choice, int goldGained, string notice)
    {
        // Choice 0 gains 50 gold; choice 1 asks to remove a scroll from a run with nothing
        // removable, which shows the notice instead.
        var gain = Set(new EventEffect_ChangeGold(), "baseGoldAmount", 50);
        // This event's only condition needs 9999 gold, more than the run holds, so selection has
        // to pass over it and take open.
        var locked = Asset<MysteryEventSO>(e => Set(e, "conditions", new List<IEventCondition> { new GoldAboveCondition { requiredGold = 9999 } }));
        var open = Event(new MysteryEventChoice { resultTexts = { "" }, effects = { gain } },
            new MysteryEventChoice { resultTexts = { "" }, effects = { new EventEffect_RemoveScroll() } });
        var gdm = NewRun(StageWith(locked, open));
        gdm.mapDataSave = new Map.Map();
        int gold = gdm.stageProgressData.gold;
        var (manager, exit, answers, noticePanel, _) = MysteryScene();
        // The event is picked when the manager is made, before any frame runs.
        Assert.Same(open, manager.SelectedMysteryEventSO); // the event whose condition fails is never picked

        Choose(exit, answers, choice);
        // The exit button shows again once the result is out; gold, notice and save are checked
        // only then.
        Assert.True(Host.RunUntil(() => exit.gameObject.activeSelf, 300));
        Assert.Equal(gold + goldGained, gdm.stageProgressData.gold);
        // With no notice the text can be null, so ?? turns it into the empty string before
        // comparing.
        Assert.Equal(notice, Get<TextMeshProUGUI>(noticePanel, "noticeTxt").text ?? "");
        // The choice itself writes the progress save, before the player leaves the scene.
        var saved = Load<StageProgressData>("Progress_0");
        Assert.Equal(gold + goldGained, saved.gold);

        // Leaving goes back to the map scene.
        exit.onClick.Invoke();
        Assert.Equal("01_Map", SceneAfterFade());
        Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception:"));
    }

    [Fact]
    public void ResultShownAfterAPickedRemovalFadesInBeforeTheExitButtonSlidesIn()
    {
        // Choice 0 removes a scroll; the run is given one removable scroll to pick.
        var gdm = NewRun(StageWith(Event(new MysteryEventChoice { resultTexts = { "" }, effects = { new EventEffect_RemoveScroll() } }, new MysteryEventChoice { resultTexts = { "" } })));
        gdm.AddDeck(Item<ScrollSO>(10001, eObjectRarity.Common, s => Set(s, "levelEffects", new List<LevelEffect> { Set(new LevelEffect(), "effects", new BaseDeckEffect[0]) }))); // removable
        gdm.mapDataSave = new Map.Map();
        var (_, exit, answers, _, _) = MysteryScene();
        // The UI manager is found in the scene to reach its deck list panel and result group.
        var ui = UnityEngine.Object.FindAnyObjectByType<MysteryEventUIManager>();

        Choose(exit, answers, 0);
        Host.Frames(5); // the choice's sequence has started when the card is picked
        // Toggling the first slot and confirming acts as the player picking that card for removal.
        Get<Transform>(ui.UIDeckListPanel, "container").GetComponentInChildren<UIDeckItemSlot>().Toggle.isOn = true;
        Get<Button>(ui.UIDeckListPanel, "confirmBtn").onClick.Invoke();
        var result = Get<CanvasGroup>(ui, "resultCG");
        var exitRT = exit.GetComponent<RectTransform>();
        // Waits until the result group is on and fully faded in (alpha 1).
        Assert.True(Host.RunUntil(() => result.gameObject.activeSelf && result.alpha == 1f, 300));
        // At that moment the exit button must still sit at x 400; only later does it reach 153.
        Assert.Equal(400f, exitRT.anchoredPosition.x); // it slides in only after the fade and a pause
        Assert.True(Host.RunUntil(() => exitRT.anchoredPosition.x == 153f, 300));
        AssertNoExceptions();
    }

    [Fact]
    public void ChallengeChoiceLendsItsRelicAndTheResultClickStartsTheEliteBattle()
    {
        // combatDuration 2 means two battles, which is the 2 saved next to id 30001.
        var lent = Item<TemporaryRelicSO>(30001, eObjectRarity.Common, r => { Set(r, "effect", new GoldBonusEffect()); Set(r, "combatDuration", 2); });
        // One choice carries both effects: the elite challenge flag and the lent relic.
        var challenge = new MysteryEventChoice { resultTexts = { "" }, effects = { new EventEffect_EliteChallenge(), Set(new EventEffect_EnemyChallenge(), "challengeRelicSO", lent) } };
        var gdm = NewRun(StageWith(Event(challenge, new MysteryEventChoice { resultTexts = { "" } })));
        gdm.mapDataSave = new Map.Map();
        // The relic manager made here is the one MysteryScene hands to the event manager.
        var relics = Make<RelicManager>();
        var (_, exit, answers, _, catcher) = MysteryScene(relics);

        Choose(exit, answers, 0);
        // The result click catcher shows once the challenge result is out.
        Assert.True(Host.RunUntil(() => catcher.gameObject.activeSelf, 400));
        Assert.True(gdm.isEliteChallenge);
        Assert.Contains(relics.GetAllRuntimeRelics(), r => r.RelicSO == lent);
        Assert.DoesNotContain(lent, gdm.OwnedRelics); // lent for its battles, not owned
        // The mystery relic list is saved as id and battles left.
        Assert.Equal(new[] { new TemporaryRelicSaveData(30001, 2) }, Load<StageProgressData>("Progress_0").mysteryRelicList);
        Host.Frames(60);
        Assert.False(exit.gameObject.activeSelf); // no way back to the map: the fight is next

        // Clicking the result itself leads to the battle scene.
        catcher.onClick.Invoke();
        Assert.Equal("02_Battle", SceneAfterFade());
        AssertNoExceptions();
    }

    [Fact]
    public void GambleTheRunCannotPayForLeavesTheGoldAsItWas()
    {
        // The gamble costs 50 to lose and pays 100 or 200 on a win; its choice has three result
        // texts.
        var gamble = Set(Set(Set(new EventEffect_GambleGold(), "baseLoseGold", 50), "smallWinGold", 100), "bigWinGold", 200);
        var gdm = NewRun(StageWith(Event(new MysteryEventChoice { resultTexts = { "", "", "" }, effects = { gamble } }, new MysteryEventChoice { resultTexts = { "" } })));
        gdm.mapDataSave = new Map.Map();
        gdm.stageProgressData.gold = 30; // the gamble costs 50
        var (_, exit, answers, _, _) = MysteryScene();
        SetStatic(typeof(UnityEngine.Random), "rng", new System.Random(2)); // the roll: a win of 100

        Choose(exit, answers, 0);
        Assert.True(Host.RunUntil(() => exit.gameObject.activeSelf, 300));
        // Gold stays 30 even though the seeded roll is a win: nothing is applied when the run
        // cannot cover the 50 it could lose.
        Assert.Equal(30, gdm.stageProgressData.gold);
    }

    [Fact]
    public void CursesTheRunCannotPayForStayInTheDeck()
    {
        var curse = Item<ScrollSO>(90001, eObjectRarity.Common);
        var gdm = NewRun(StageWith(Event(new MysteryEventChoice { resultTexts = { "" }, effects = { new EventEffect_RemoveCursesAndPay() } }, new MysteryEventChoice { resultTexts = { "" } })));
        // The curse list names which scrolls count as curses; two copies then go into the deck.
        Set(gdm, "cursesScrollSOList", new List<ScrollSO> { curse });
        gdm.AddDeck(curse);
        gdm.AddDeck(curse);
        gdm.mapDataSave = new Map.Map();
        gdm.stageProgressData.gold = 159; // two curses at 80 gold each: one short
        var (_, exit, answers, _, _) = MysteryScene();

        Choose(exit, answers, 0);
        Assert.True(Host.RunUntil(() => exit.gameObject.activeSelf, 300));
        // Neither the gold nor the two curses change.
        Assert.Equal(159, gdm.stageProgressData.gold);
        Assert.Equal(2, gdm.PlayerDeck.DeckList.Count(d => d.SO.ID == curse.ID));
    }

    /// <summary>
    /// Columns: condition kind, curses in the deck, gold, current hp, abyss level, whether a gold
    /// cost relic is owned, and whether the event should open.
    /// </summary>
    [Theory]
    [InlineData("curses", 2, 160, 50, 0, false, true)]  // two curses at 80 gold each
    [InlineData("curses", 2, 159, 50, 0, false, false)]
    [InlineData("curses", 0, 999, 50, 0, false, false)] // no curse to pay for: the event is closed
    [InlineData("curses", 2, 199, 50, 18, false, false)] // the abyss prices a curse at 100
    [InlineData("curses", 1, 239, 50, 0, true, false)]  // a gold cost relic triples the price
    [InlineData("curses", 1, 240, 50, 0, true, true)]
    [InlineData("hp", 0, 0, 11, 0, false, true)]        // 22% of 50 is above 20%
    [InlineData("hp", 0, 0, 10, 0, false, false)]       // exactly at the bar is not above it
    [InlineData("hp", 0, 0, 15, 18, false, false)]      // the abyss raises the bar to 30%
    [InlineData("hp", 0, 0, 16, 18, false, true)]
    public void EventConditionOpensTheEventOnlyWhenItHolds(string kind, int curses, int gold, int hp, int abyss, bool costRelic, bool met)
    {
        var curse = Item<ScrollSO>(90001, eObjectRarity.Common);
        // Hp cases use HpAboveCondition as made, curse cases CurseCountGoldCondition; the event
        // has only this condition.
        IEventCondition condition = kind == "hp" ? new HpAboveCondition() : new CurseCountGoldCondition();
        var ev = Asset<MysteryEventSO>(e => Set(e, "conditions", new List<IEventCondition> { condition }));
        var gdm = NewRun(StageWith(ev));
        Set(gdm, "cursesScrollSOList", new List<ScrollSO> { curse });
        // Each curse is added as a separate deck entry, so the count is the number of copies.
        for (int i = 0; i < curses; i++) gdm.AddDeck(curse);
        gdm.mapDataSave = new Map.Map();
        gdm.stageProgressData.gold = gold;
        gdm.stageProgressData.saveStats.SetCurrentHp(hp);
        gdm.AbyssLevelManager.SetAbyssLevel(abyss);
        var relics = Make<RelicManager>();
        // The relic is acquired before the event manager exists, so its price rule is in force
        // when the condition is checked.
        if (costRelic) relics.AcquireRelic(Item<RelicSO>(40001, eObjectRarity.Rare, r => Set(r, "effect", new GoldCostMultiplierEffect())));

        // With one event in the stage, the manager either picks it or picks nothing.
        Assert.Equal(met ? ev : null, Make<MysteryEventManager>(m => Set(m, "relicMgr", relics)).SelectedMysteryEventSO);
    }

    /// <summary>The treasure room scene with its one game (a closed panel the room opens) wired by wireGame; returns the result panel and its ok button.</summary>
    static (TreasureRewardPanel, Button) TreasureRoom<TGame>(Action<TGame, TreasureRoomManager> wireGame) where TGame : Component
    {
        // The game panel starts closed; the room is expected to open it.
        var game = UI<TGame>(active: false);
        var result = UI<TreasureRewardPanel>(p => Wire(p), active: false);
        var ok = UI<Button>();
        Make<TreasureRoomManager>(m =>
        {
            wireGame(game, m);
            Set(m, "_relicMgr", Make<RelicManager>());
            // The list names the same game three times, so whichever index the room opens, this
            // game is the one opened.
            Set(m, "_treasureGamePanelList", new List<GameObject> { game.gameObject, game.gameObject, game.gameObject });
            Set(m, "_resultPanel", result);
            Set(m, "_okBtn", ok);
            Set(m, "_relicItem", UI<TreasureRewardItem>(i => Set(Wire(i), "descHandler", UI<DescriptionHandler>())));
        });
        return (result, ok);
    }

    /// <summary>
    /// Each item shows one relic through the sprite of its _relicImg.
    /// </summary>
    static List<MiddleSelectItem> Items(int count) => Enumerable.Range(0, count).Select(_ => UI<MiddleSelectItem>(i => Wire(i))).ToList();

    /// <summary>
    /// Null until the item shows a relic; the capsule and stick tests wait on that.
    /// </summary>
    static Sprite Shown(MiddleSelectItem item) => Get<Image>(item, "_relicImg").sprite;

    /// <summary>The room's result shows the relic the game drew, the run owns it, and ok saves and goes back to the map.</summary>
    static void AssertRelicGivenAndBackToMap(GameDataManager gdm, TreasureRewardPanel result, Button ok, Sprite drawn)
    {
        // The result panel showing is the sign the room has given its relic.
        Assert.True(Host.RunUntil(() => result.gameObject.activeSelf, 300));
        // The relic is found by its sprite in the whole relic list, which the Relic helper keeps
        // unique.
        var picked = gdm.RelicSOAllList.Single(r => r.SpawnSprite == drawn);
        Assert.Contains(picked, gdm.OwnedRelics);
        ok.onClick.Invoke();
        Assert.Equal("01_Map", SceneAfterFade());
        // After ok the relic's id must also be in the saved progress.
        Assert.Contains(picked.ID, Load<StageProgressData>("Progress_0").ownedRelicIDs);
        AssertNoExceptions();
    }

    /// <summary>A run whose relic pool has the given number of relics of each rarity: a room's size can rule out a rarity,
    /// and the capsule and stick games draw until they have eight and six distinct relics.</summary>
    static GameDataManager TreasureRun(int relicsPerRarity)
    {
        // Ids 1 to 3n get rarity 1 + i % 3: ids 1, 2, 3 get 2, 3, 1, so each of the three rarities
        // gets relicsPerRarity relics.
        var gdm = NewRun(null, Enumerable.Range(1, relicsPerRarity * 3).Select(i => Relic(i, (eObjectRarity)(1 + i % 3))).ToArray());
        gdm.mapDataSave = new Map.Map();
        return gdm;
    }

    [Fact]
    public void TreasureRoomCupGameGivesTheRelicUnderThePickedCup()
    {
        // Four relics of each rarity, enough for three cups of distinct relics.
        var gdm = TreasureRun(4);
        var cupPrefab = Host.Prefab("Cup", typeof(RectTransform), typeof(SellGameCupTemp));
        var dicePrefab = Host.Prefab("Dice", typeof(RectTransform), typeof(SellGameDiceTemp));
        Wire(cupPrefab.GetComponent<SellGameCupTemp>());
        Wire(dicePrefab.GetComponent<SellGameDiceTemp>());
        // Each position list gets three fresh anchor points, one per cup.
        RectTransform[] Points() => new[] { 0, 1, 2 }.Select(i => new GameObject("P", typeof(RectTransform)).GetComponent<RectTransform>()).ToArray();
        Button startBtn = null;
        SellGameTemp game = null;
        var (result, ok) = TreasureRoom<SellGameTemp>((g, m) =>
        {
            (game, startBtn) = (g, UI<Button>(null, g.transform));
            Set(g, "treasureManager", m);
            Set(g, "uiTurnPanel", TurnPanel());
            Set(g, "sgCupPrefab", cupPrefab.GetComponent<SellGameCupTemp>()); Set(g, "sgDicePrefab", dicePrefab.GetComponent<SellGameDiceTemp>());
            Set(g, "sgCupInitPos", Points()); Set(g, "sgCupReadyPos", Points()); Set(g, "sgCupMixPos", Points()); Set(g, "sgDicePos", Points());
            Set(g, "sgDiceSprites", new Sprite[6]); Set(g, "sgStartBtn", startBtn); // a die face per rarity
        });

        // The game is ready once three cups exist and the start button is enabled.
        Assert.True(Host.RunUntil(() => game.GetComponentsInChildren<SellGameCupTemp>().Length == 3 && startBtn.enabled, 300));
        var cups = game.GetComponentsInChildren<SellGameCupTemp>();
        var offered = cups.Select(c => c.SGCupDiceDataTemp.SelectRelicSO.ID).ToList();
        // Each cup hides a different relic.
        Assert.Equal(3, offered.Distinct().Count());
        Assert.DoesNotContain(20001, offered); // the starting relic is owned, so never offered
        startBtn.onClick.Invoke();
        // Start mixes the cups; the test waits until every cup reports isFinish.
        Assert.True(Host.RunUntil(() => cups.All(c => c.isFinish), 600));

        // Picking cup 1 grants its relic at once: ownedRelicIDs becomes the starting relic
        // followed by the new one.
        cups[1].SGCupBtn.onClick.Invoke();
        Assert.Equal(new[] { 20001, cups[1].SGCupDiceDataTemp.SelectRelicSO.ID }, gdm.stageProgressData.ownedRelicIDs);
        AssertRelicGivenAndBackToMap(gdm, result, ok, cups[1].SGCupDiceDataTemp.SelectRelicSO.SpawnSprite);
    }

    [Fact]
    public void TreasureRoomCapsuleMachineGivesTheCapsuleTheHandleDrops()
    {
        // Eight of each rarity, enough for eight capsules of distinct relics.
        var gdm = TreasureRun(8);
        var capsules = Items(8);
        var drop = UI<MiddleSelectItem>(i => Wire(i));
        var handle = new GameObject("Handle").transform;
        // The handle starts turned 30 degrees.
        handle.localEulerAngles = new Vector3(0, 0, 30);
        var (result, ok) = TreasureRoom<CapsuleDraw>((g, m) =>
        {
            Set(g, "_treasureManager", m);
            Set(g, "_relicCapsuleItem", capsules);
            Set(g, "_spinTrans", handle);
            Set(g, "_selectCapsule", drop);
        });
        // Every capsule already shows a relic before the handle moves, and no two are the same.
        var inCapsules = capsules.Select(Shown).ToList();
        Assert.Equal(8, inCapsules.Distinct().Count());
        Assert.DoesNotContain(null, inCapsules);

        // Input.SetMouseButton holds button 0 down from here on.
        Input.SetMouseButton(0, true); // held: the handle turns until a capsule drops
        // Waits up to 100 frames for the dropped capsule to show a relic.
        Assert.True(Host.RunUntil(() => Shown(drop) != null, 100));
        Assert.Contains(Shown(drop), inCapsules);
        AssertRelicGivenAndBackToMap(gdm, result, ok, Shown(drop));
    }

    [Fact]
    public void TreasureRoomFortuneSticksGiveTheStickDrawnAfterFiveShakes()
    {
        // Six of each rarity, for six sticks of distinct relics.
        var gdm = TreasureRun(6);
        var sticks = Items(6);
        var drawn = UI<MiddleSelectItem>(i => Wire(i));
        var (result, ok) = TreasureRoom<FortuneTelling>((g, m) =>
        {
            Set(g, "_treasureManager", m);
            Set(g, "_relicStickItemList", sticks);
            Set(g, "_stickListParent", new GameObject("Sticks").transform);
            Set(g, "_divinationContainerTrans", new GameObject("Container").transform);
            Set(g, "_selectStick", drawn);
        });
        // Each of the six sticks shows a different relic.
        Assert.Equal(6, sticks.Select(Shown).Distinct().Count());
        Host.Frames(70); // the sticks slide into place
        // Five press-and-release shakes, each followed by 12 frames; no stick may be drawn before
        // the fifth is done.
        for (int shake = 1; shake <= 5; shake++)
        {
            Assert.Null(Shown(drawn));
            Input.SetMouseButton(0, true);
            Host.Frame();
            Input.SetMouseButton(0, false);
            Host.Frames(12);
        }
        // The drawn stick shows one of the six sticks' relics.
        Assert.Contains(Shown(drawn), sticks.Select(Shown));
        AssertRelicGivenAndBackToMap(gdm, result, ok, Shown(drawn));
    }

    [Fact]
    public void TreasureRoomThreeCupsGiveTheRelicUnderThePickedCup()
    {
        // The seed goes in before TreasureRun, since the rng feeds the relic draws as well as the
        // shuffle.
        SetStatic(typeof(UnityEngine.Random), "rng", new System.Random(2)); // draws and a shuffle that moves every item
        var gdm = TreasureRun(4);
        var cups = Enumerable.Range(0, 3).Select(_ => UI<Button>()).ToList();
        var items = Items(3);
        // Cup i and item i both start at x = 100 * i (0, 100, 200), so the item under a cup is the
        // one sharing its x.
        for (int i = 0; i < 3; i++) cups[i].transform.position = items[i].transform.position = new Vector3(100 * i, 0, 0);
        SellGame game = null;
        var (result, ok) = TreasureRoom<SellGame>((g, m) =>
        {
            game = g;
            Set(g, "_treasureManager", m);
            Set(g, "_cupBtnList", cups);
            Set(g, "_relicItemList", items);
            Set(g, "_fogParticle", UI<ParticleSystem>(active: false));
        });
        var first = items.Select(Shown).ToList();
        // Closing and reopening the panel makes the game draw again; with the seeded rng the new
        // three relics differ from the first.
        game.gameObject.SetActive(false);
        game.gameObject.SetActive(true); // opened again: the relics are drawn anew
        Assert.NotEqual(first, items.Select(Shown));
        Assert.Equal(3, items.Select(Shown).Distinct().Count());
        Assert.True(Host.RunUntil(() => cups.All(c => c.enabled), 900)); // the cups are shuffled first

        // The item now at x 200 lies under cups[2]; since every item moved, it is not items[2].
        var under = items.Single(i => i.transform.position.x == 200f);
        Assert.NotSame(items[2], under);
        cups[2].onClick.Invoke();
        AssertRelicGivenAndBackToMap(gdm, result, ok, Shown(under));
    }

    /// <summary>A bare treasure room over three closed game panels.</summary>
    static (List<GameObject>, TreasureRoomManager) BareTreasureRoom()
    {
        // Three closed panels with no game on them; the room only has to switch one on.
        var panels = Enumerable.Range(0, 3).Select(i => UI<Transform>(active: false).gameObject).ToList();
        return (panels, Make<TreasureRoomManager>(m => { Set(m, "_treasureGamePanelList", panels); Set(m, "_okBtn", UI<Button>()); }));
    }

    [Theory]
    [InlineData(-1, false, "")]
    [InlineData(2, false, "")]             // a room entered before reopens the same game
    [InlineData(-1, true, "06_UpgradeRoom")] // every relic owned: nothing to win, the room is skipped
    public void TreasureRoomOpensOneGameAndKeepsItsIndex(int stored, bool allOwned, string skippedTo)
    {
        var gdm = TreasureRun(3);
        // preEnemyIndex holds the game index saved on an earlier visit; -1 means none.
        gdm.mapDataSave.preEnemyIndex = stored;
        // Adding every relic in RelicSOList leaves nothing in the pool to win.
        if (allOwned) gdm.RelicSOList.ForEach(gdm.AddRelic);
        var (panels, _) = BareTreasureRoom();

        // Panels the room switched on.
        var open = panels.FindAll(p => p.activeSelf);
        if (allOwned)
        {
            Assert.Empty(open);
            Assert.Equal(skippedTo, SceneAfterFade());
            return;
        }
        Assert.Single(open);
        // The opened panel's index is written to preEnemyIndex, so a later visit reopens it.
        Assert.Equal(gdm.mapDataSave.preEnemyIndex, panels.IndexOf(open[0]));
        // A stored index is kept as it was.
        if (stored >= 0) Assert.Equal(stored, gdm.mapDataSave.preEnemyIndex);
    }

    [Theory]
    [InlineData(0, 65, 30, 5)]
    [InlineData(1, 50, 40, 10)]
    [InlineData(2, 30, 50, 20)]
    public void TreasureRoomSizeOddsGrowWithTheFloor(int floor, int small, int medium, int large)
    {
        // Three of each rarity, so every rarity has relics to offer.
        var gdm = TreasureRun(3);
        gdm.stageProgressData.currentFloor = floor;
        // Each row is the common/uncommon/rare odds of one size, small to large; a rolled
        // SelectRelicProbability must equal one row exactly.
        var odds = new[] { new[] { 74, 25, 1 }, new[] { 35, 45, 20 }, new[] { 0, 60, 40 } }; // common/uncommon/rare by size
        var seen = new int[3];
        const int rooms = 1000;
        for (int i = 0; i < rooms; i++)
        {
            // A new bare room is made for each roll.
            var rolled = BareTreasureRoom().Item2.SelectRelicProbability;
            // FindIndex maps the rolled odds back to its size; odds that match no row give -1, and
            // the array index then throws.
            seen[Array.FindIndex(odds, o => o.SequenceEqual(rolled))]++;
        }
        var expected = new[] { small, medium, large };
        // Each size's share in whole percent must be within 8 of the case's odds: for floor 0,
        // small rooms must land between 57 and 73 of 100.
        for (int size = 0; size < 3; size++) Assert.InRange(seen[size] * 100 / rooms, expected[size] - 8, expected[size] + 8);
        AssertNoExceptions();
    }

    [Theory]
    [InlineData(0)]
    [InlineData(20)]
    public void RunAbyssLevelTurnsOnEachModifierFromItsTier(int level)
    {
        var gdm = NewRun();
        gdm.stageProgressData.selectLevel = level;
        // ProgressStart applies the selected level to the abyss manager.
        gdm.ProgressStart();
        var abyss = gdm.AbyssLevelManager;
        // At level 20 a normal enemy's 100 hp becomes 110, a shop price of 75 becomes 90 and a
        // rest heal of 10 becomes 7.
        Assert.Equal(level >= 1 ? 110 : 100, abyss.NormalEnemyHp(100));
        Assert.Equal(level >= 2 ? 110 : 100, abyss.EliteEnemyHp(100));
        Assert.Equal(level >= 3 ? 110 : 100, abyss.BossEnemyHp(100));
        Assert.Equal(level >= 5 ? 110 : 100, abyss.NormalEnemyAttack(100));
        Assert.Equal(level >= 6 ? 110 : 100, abyss.EliteEnemyAttack(100));
        Assert.Equal(level >= 7 ? 110 : 100, abyss.BossEnemyAttack(100));
        Assert.Equal(level >= 8 ? 90 : 75, abyss.SchoolShopPrice(75));
        Assert.Equal(level >= 9 ? 7 : 10, abyss.RestSiteHeal(10));
        Assert.Equal(level >= 10, abyss.CurseDeckRewardCheck());
        Assert.Equal(level >= 11 ? 2 : 5, abyss.StartSpawnDeck(5));
        Assert.Equal(level >= 12 ? 80 : 100, abyss.DropGold(100));
        // Deck scale is a float, compared to 3 decimal places.
        Assert.Equal(level >= 13 ? 0.8f : 1f, abyss.DeckScale().x, 3);
        Assert.Equal(level >= 14, abyss.RestSiteChanceDown());
        Assert.Equal(level >= 16 ? 90 : 100, abyss.PlayerHp(100));
        Assert.Equal(level >= 17 ? 35 : 50, abyss.FloorHeal());
        Assert.Equal(level >= 18, abyss.MysteryEventAbyssCheck());
        Assert.Equal(level >= 19 ? 1 : 2, abyss.ProjectileCollision(2));
    }
}
