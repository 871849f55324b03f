using System.Collections.Generic;
using System.Linq;
using Map;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using Xunit;

public class MapEventTests : GameTest
{
    /// <summary>The boot scene's GameDataManager (its Start is job 1, so it stays off) with a run made as the game makes it.</summary>
    static GameDataManager NewRun(StageSO stage = null, params RelicSO[] relics)
    {
        var relic = Relic(20001, eObjectRarity.Common);
        return NewRunFor(CharacterOf(50, relic), stage, g => Set(g, "relicSOList", relics.Append(relic).ToList()));
    }

    /// <summary>The map scene: MapManager with its MapView of MapNodes, and the tracker.</summary>
    static MapView MapScene()
    {
        var nodePrefab = Host.Prefab("Node", typeof(MapNode), typeof(Image));
        var circle = new GameObject("Circle").AddComponent<Image>();
        circle.transform.SetParent(nodePrefab.transform);
        Set(nodePrefab.GetComponent<MapNode>(), "image", nodePrefab.GetComponent<Image>());
        Set(nodePrefab.GetComponent<MapNode>(), "visitedCircle", circle);
        var view = Make<MapView>(v => Set(v, "nodePrefab", nodePrefab.GetComponent<MapNode>()));
        Set(view, "nodeParent", view.transform);
        Make<MapManager>(m => Set(m, "view", view));
        Make<MapPlayerTracker>(t => t.view = view);
        return view;
    }

    static RelicSO Relic(int id, eObjectRarity rarity) => Item<RelicSO>(id, rarity, r => Set(r, "effect", new GoldBonusEffect()));

    static UIBattleTurnPanel TurnPanel() => UI<UIBattleTurnPanel>(t =>
    {
        t.onTurnSequenceComplete = new UnityEngine.Events.UnityEvent(); // a serialized UnityEvent is never null in the engine
        Wire(t);
    });

    static string SceneAfterFade()
    {
        string before = ActiveScene;
        Host.RunUntil(() => ActiveScene != before, 300);
        return ActiveScene;
    }

    [Fact]
    public void NewRunGetsMapFirstRowEntersItsSceneAndMapSurvivesSaveAndLoad()
    {
        var gdm = NewRun();
        var view = MapScene();
        Host.Frames(3);
        var map = gdm.mapDataSave;
        Assert.NotNull(map);
        int last = map.nodes.Max(n => n.point.y);
        Assert.Equal(NodeType.Boss, map.nodes.Single(n => n.point.y == last).nodeType);
        foreach (var node in map.nodes) // each node leads on to the next row, and each past the first is reached
        {
            Assert.Equal(node.point.y < last, node.outgoing.Count > 0);
            Assert.All(node.outgoing, p => Assert.Equal(node.point.y + 1, map.GetNode(p).point.y));
            Assert.Equal(node.point.y > 0, map.nodes.Any(n => n.outgoing.Contains(node.point)));
        }
        var nodes = view.GetComponentsInChildren<MapNode>();
        Assert.Equal(map.nodes.Count, nodes.Length);
        Assert.All(nodes, n => Assert.Equal(n.Node.point.y == 0 ? MapNode.NodeStates.Attainable : MapNode.NodeStates.Locked, n.State));

        nodes.First(n => n.Node.point.y == 1).OnPointerClick(null);
        Assert.Empty(map.path);

        var first = nodes.First(n => n.Node.point.y == 0);
        first.OnPointerClick(null);
        Assert.Equal("02_Battle", SceneAfterFade());
        Assert.Equal(first.Node.nodeType, gdm.currentNode);
        Assert.Equal(new[] { first.Node.point }, map.path);

        gdm.mapDataSave = null; // a restart: the map comes back from the save
        view = MapScene();
        Host.Frames(3);
        Assert.Equal(map.path, gdm.mapDataSave.path);
        Assert.Equal(map.nodes.Select(n => (n.point, n.nodeType)), gdm.mapDataSave.nodes.Select(n => (n.point, n.nodeType)));
        Assert.Equal(MapNode.NodeStates.Attainable, view.GetComponentsInChildren<MapNode>().Single(n => n.Node.point == first.Node.point).State);
        Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception:"));
    }

    [Fact]
    public void ClearedBossTakesTheRunUpAFloorWithANewMap()
    {
        var gdm = NewRun();
        var floor2Stage = Asset<StageSO>();
        Set(gdm.FloorSO, "_floor1DataList", new List<StageSO> { floor2Stage });
        var boss = new Node { point = new Vector2Int(2, 15), nodeType = NodeType.Boss, blueprintName = "Boss_1" };
        gdm.mapDataSave = new Map.Map { path = { boss.point }, preClearCheck = true };
        gdm.mapDataSave.nodes.Add(boss);
        MapScene();
        Host.Frame();

        Assert.Equal(1, gdm.stageProgressData.currentFloor);
        Assert.Same(floor2Stage, gdm.currentStageSO);
        Assert.Empty(gdm.mapDataSave.path);
        Assert.Equal(NodeType.Enemy, gdm.mapDataSave.nodes.First().nodeType);
        Assert.Empty(Load<Map.Map>(gdm.GetSaveKey(SaveKey.Map) + 0).path);
    }

    [Theory]
    [InlineData(8, 0, 0, -1, "02_Battle")]
    [InlineData(0, 100, 0, -1, "05_SchoolShop")]
    [InlineData(0, 0, 34, -1, "04_TreasureRoom")]
    [InlineData(0, 0, 0, -1, "07_MysteryEvent")]
    [InlineData(8, 0, 0, 2, "04_TreasureRoom")] // a stored outcome is replayed, no new roll
    public void EventNodeRollsItsSceneFromTheCounters(int battle, int store, int reward, int stored, string scene)
    {
        var gdm = NewRun();
        SetStatic(typeof(MapPlayerTracker), "_preNodeType", NodeType.Enemy);
        var progress = gdm.stageProgressData;
        (progress.randomEventBattlePoint, progress.randomEventStorePoint, progress.randomEventRewardPoint) = (battle, store, reward);
        gdm.mapDataSave = new Map.Map { preRandomEventIndex = stored };
        gdm.mapDataSave.nodes.Add(new Node { point = new Vector2Int(2, 0), nodeType = NodeType.Event, blueprintName = "Event" });
        var view = MapScene();
        Host.Frame();

        view.GetComponentInChildren<MapNode>().OnPointerClick(null);
        Assert.Equal(scene, SceneAfterFade());
        Assert.Equal(scene == "05_SchoolShop" ? 1 : store + 1, progress.randomEventStorePoint);
    }

    [Theory]
    [InlineData(0, 50, "")]
    [InlineData(1, 0, "제거할 부적이 없습니다.")] // nothing to remove: a notice, and the event still ends
    public void MysteryEventChoiceAppliesItsEffectAndSavesTheRun(int choice, int goldGained, string notice)
    {
        var gain = Set(new EventEffect_ChangeGold(), "baseGoldAmount", 50);
        var locked = Asset<MysteryEventSO>(e => Set(e, "conditions", new List<IEventCondition> { new GoldAboveCondition { requiredGold = 9999 } }));
        var open = Asset<MysteryEventSO>(e =>
        {
            Set(e, "uiID", 7);
            Set(e, "backgroundImages", new Sprite[0]);
            Set(e, "objectImages", new Sprite[0]);
            Set(e, "eventchoices", new List<MysteryEventChoice>
            {
                new MysteryEventChoice { resultTexts = { "" }, effects = { gain } },
                new MysteryEventChoice { resultTexts = { "" }, effects = { new EventEffect_RemoveScroll() } }
            });
        });
        var none = new List<MysteryEventSO>();
        var gdm = NewRun(Asset<StageSO>(s => { Set(s, "weight0Events", new List<MysteryEventSO> { locked, open }); Set(s, "weight1Events", none); Set(s, "weight2Events", none); }));
        gdm.mapDataSave = new Map.Map();
        int gold = gdm.stageProgressData.gold;
        SetStatic(typeof(SingletonPass<UGSAnalyticsManager>), "instance", null);
        Make<UGSAnalyticsManager>();

        var manager = Make<MysteryEventManager>();
        var turn = TurnPanel();
        var scene = UI<MysterySceneData>(d =>
        {
            Set(d, "uiID", 7);
            (d.backgroundImages, d.objectImages) = (new Image[0], new Image[0]);
            (d.descriptionGroup, d.descriptionTextTMP) = (UI<CanvasGroup>(), UI<TextMeshProUGUI>());
        });
        var answers = new GameObject("Answers", typeof(RectTransform));
        var buttons = new[] { 0, 1 }.Select(_ => UI<MysteryAnswerBtn>(b =>
        {
            b.gameObject.AddComponent<Button>();
            (b.btnHoverImg, b.btnCG, b.btnTxt) = (UI<Image>(), UI<CanvasGroup>(), UI<TextMeshProUGUI>());
        }, answers.transform).GetComponent<Button>()).ToArray();
        var exit = UI<Button>();
        var noticePanel = UI<UIMysteryEventPanel>(p => Wire(p));
        var deckPanel = UI<UIDeckListPanel>(p => { Set(p, "confirmBtn", UI<Button>()); Set(p, "cancelBtn", UI<Button>()); });
        Make<MysteryEventUIManager>(m =>
        {
            Set(m, "uiTurnPanel", turn);
            Set(m, "mysteryEventMgr", manager);
            Set(m, "uiMysteryEventPanel", noticePanel);
            Set(m, "sceneDataList", new List<MysterySceneData> { scene });
            Set(m, "answer2Panel", answers);
            Set(m, "answer3Panel", new GameObject("Answers3"));
            Set(m, "resultCG", UI<CanvasGroup>());
            Set(m, "resultTxt", UI<TextMeshProUGUI>());
            Set(m, "exitBtn", exit);
            Set(m, "info_uiDeckListPanel", deckPanel);
        });
        Assert.Same(open, manager.SelectedMysteryEventSO); // the event whose condition fails is never picked

        Assert.True(Host.RunUntil(() => !exit.gameObject.activeSelf, 300)); // the turn panel is done, the scene plays
        Assert.True(Host.RunUntil(() => buttons[0].interactable, 300));
        buttons[choice].onClick.Invoke();
        Assert.True(Host.RunUntil(() => exit.gameObject.activeSelf, 300));
        Assert.Equal(gold + goldGained, gdm.stageProgressData.gold);
        Assert.Equal(notice, Get<TextMeshProUGUI>(noticePanel, "noticeTxt").text ?? "");
        var saved = Load<StageProgressData>("Progress_0");
        Assert.Equal(gold + goldGained, saved.gold);

        exit.onClick.Invoke();
        Assert.Equal("01_Map", SceneAfterFade());
        Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception:"));
    }

    [Fact]
    public void TreasureRoomCupGameGivesTheRelicUnderThePickedCup()
    {
        var gdm = NewRun(null, Relic(1, eObjectRarity.Common), Relic(2, eObjectRarity.Uncommon), Relic(3, eObjectRarity.Rare), Relic(4, eObjectRarity.Common));
        gdm.mapDataSave = new Map.Map();
        var relicMgr = Make<RelicManager>();
        var cupPrefab = Host.Prefab("Cup", typeof(RectTransform), typeof(SellGameCupTemp));
        var dicePrefab = Host.Prefab("Dice", typeof(RectTransform), typeof(SellGameDiceTemp));
        Wire(cupPrefab.GetComponent<SellGameCupTemp>());
        Wire(dicePrefab.GetComponent<SellGameDiceTemp>());
        RectTransform[] Points() => new[] { 0, 1, 2 }.Select(i => new GameObject("P", typeof(RectTransform)).GetComponent<RectTransform>()).ToArray();
        var game = UI<SellGameTemp>(name: "SellGame", active: false);
        var panel = game.gameObject;
        var startBtn = UI<Button>(null, panel.transform);
        var result = UI<TreasureRewardPanel>(p => Wire(p));
        result.gameObject.SetActive(false);
        var okBtn = UI<Button>();
        Make<TreasureRoomManager>(m =>
        {
            Set(game, "treasureManager", m);
            Set(game, "uiTurnPanel", TurnPanel());
            Set(game, "sgCupPrefab", cupPrefab.GetComponent<SellGameCupTemp>()); Set(game, "sgDicePrefab", dicePrefab.GetComponent<SellGameDiceTemp>());
            Set(game, "sgCupInitPos", Points()); Set(game, "sgCupReadyPos", Points()); Set(game, "sgCupMixPos", Points()); Set(game, "sgDicePos", Points());
            Set(game, "sgDiceSprites", new Sprite[6]); Set(game, "sgStartBtn", startBtn); // a die face per rarity
            Set(m, "_relicMgr", relicMgr); Set(m, "_treasureGamePanelList", new List<GameObject> { panel, panel, panel });
            Set(m, "_resultPanel", result); Set(m, "_okBtn", okBtn);
            Set(m, "_relicItem", UI<TreasureRewardItem>(i => Set(Wire(i), "descHandler", UI<DescriptionHandler>())));
        });

        Assert.True(Host.RunUntil(() => panel.GetComponentsInChildren<SellGameCupTemp>().Length == 3 && startBtn.enabled, 300));
        var cups = panel.GetComponentsInChildren<SellGameCupTemp>();
        var offered = cups.Select(c => c.SGCupDiceDataTemp.SelectRelicSO.ID).ToList();
        Assert.Equal(3, offered.Distinct().Count());
        Assert.DoesNotContain(20001, offered); // the starting relic is owned, so never offered
        startBtn.onClick.Invoke();
        Assert.True(Host.RunUntil(() => cups.All(c => c.isFinish), 600));

        cups[1].SGCupBtn.onClick.Invoke();
        var picked = cups[1].SGCupDiceDataTemp.SelectRelicSO;
        Assert.Contains(picked, gdm.OwnedRelics);
        Assert.Equal(new[] { 20001, picked.ID }, gdm.stageProgressData.ownedRelicIDs);
        Assert.True(Host.RunUntil(() => result.gameObject.activeSelf, 300));
        okBtn.onClick.Invoke();
        Assert.Equal("01_Map", SceneAfterFade());
        var saved = Load<StageProgressData>("Progress_0");
        Assert.Contains(picked.ID, saved.ownedRelicIDs);
        Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception:"));
    }

    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    [InlineData(8)]
    [InlineData(12)]
    [InlineData(18)]
    [InlineData(20)]
    public void RunAbyssLevelTurnsOnEachModifierFromItsTier(int level)
    {
        var gdm = NewRun();
        gdm.stageProgressData.selectLevel = level;
        gdm.ProgressStart();
        var abyss = gdm.AbyssLevelManager;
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
        Assert.Equal(level >= 13 ? 0.8f : 1f, abyss.DeckScale().x, 3);
        Assert.Equal(level >= 14, abyss.RestSiteChanceDown());
        Assert.Equal(level >= 16 ? 90 : 100, abyss.PlayerHp(100));
        Assert.Equal(level >= 17 ? 35 : 50, abyss.FloorHeal());
        Assert.Equal(level >= 18, abyss.MysteryEventAbyssCheck());
        Assert.Equal(level >= 19 ? 1 : 2, abyss.ProjectileCollision(2));
    }
}
