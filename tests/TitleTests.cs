using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using AYellowpaper.SerializedCollections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.U2D.Animation;
using UnityEngine.UI;
using Xunit;

public class TitleTests : GameTest
{
    GameDataManager gdm;
    ScrollSO common, rare, curse, basic;
    RelicSO startRelic, lockedRelic;

    /// <summary>The boot scene's GameDataManager with its data, its slots loaded the way Init does (without the title load).</summary>
    GameDataManager Boot(params QuestSO[] quests)
    {
        var effect = new LevelEffect();
        effect.SetDefaults();
        ScrollSO Scroll(int id, eObjectRarity rarity) => Item<ScrollSO>(id, rarity, s => Set(Set(s, "displayName", "S" + id), "levelEffects", new List<LevelEffect> { effect }));
        RelicSO Relic(int id, eObjectRarity rarity) => Item<RelicSO>(id, rarity, r => Set(r, "effect", new AllScrollDamageUpEffect()));
        basic = Scroll(10000, eObjectRarity.Basic);
        common = Scroll(100, eObjectRarity.Common);
        rare = Scroll(101, eObjectRarity.Rare);
        curse = Scroll(102, eObjectRarity.Curses);
        startRelic = Relic(200, eObjectRarity.Basic);
        lockedRelic = Relic(202, eObjectRarity.Rare);
        var graphics = Host.Prefab("Graphics", typeof(CharacterGraphics), typeof(Animator), typeof(SpriteLibrary));
        graphics.GetComponent<SpriteLibrary>().spriteLibraryAsset = Asset<SpriteLibraryAsset>();
        Set(graphics.GetComponent<CharacterGraphics>(), "animator", graphics.GetComponent<Animator>());
        var characters = Enumerable.Range(0, 2).Select(i => CharacterOf(80, startRelic, new SerializedDictionary<SpawnableSO, int> { { common, 2 } }, i, c =>
        {
            Set(c, "codeName", "C" + i);
            Set(c, "graphicsPrefab", graphics.GetComponent<CharacterGraphics>());
            Set(c, "level1Reward", new List<ScrollSO> { rare });
            Set(c, "level2Reward", new List<RelicSO> { lockedRelic });
            foreach (var f in new[] { "level3Reward", "level5Reward" }) Set(c, f, new List<ScrollSO>());
            Set(c, "level4Reward", new List<RelicSO>());
        })).ToArray();
        gdm = BootedGameDataManager(Asset<StageSO>(s => Set(s, "_weaklyCount", 2)), g =>
        {
            Set(g, "characterSOs", characters);
            Set(g, "baseScrollSOList", new List<ScrollSO> { basic });
            Set(g, "scrollSOList", new List<ScrollSO> { common });
            Set(g, "scrollSOLockList", new List<ScrollSO> { rare });
            Set(g, "cursesScrollSOList", new List<ScrollSO> { curse });
            Set(g, "baseRelicSOList", new List<RelicSO> { startRelic });
            Set(g, "relicSOList", new List<RelicSO> { Relic(201, eObjectRarity.Common), Relic(203, eObjectRarity.Event) });
            Set(g, "relicSOLockList", new List<RelicSO> { lockedRelic });
            Set(g, "levelNeedExp", new List<int> { 10, 20, 30, 40, 50 });
            Set(g, "questSOList", quests.ToList());
        });
        gdm.LoadPublicSaveData();
        gdm.LoadSlotData();
        Host.Frames(2);
        return gdm;
    }

    /// <summary>A run in progress in the slot, made as a new run makes it.</summary>
    void SavedRun(int slot, bool tutorialCleared = true)
    {
        gdm.SelectGameSlot(slot);
        gdm.slotsaveData.isClearTutorial = tutorialCleared;
        gdm.CreateStageProgressData(gdm.GetCharacterSoClone(0));
        Host.Frames(2);
    }

    /// <summary>The inspector's wiring as the title's scene and prefabs hold it (arrays with 20).</summary>
    static T Wire<T>(T c) where T : Component => Wire(c, 20);

    static T Prefab<T>(Action<T> configure = null) where T : Component
    {
        var c = Wire(Host.Prefab(typeof(T).Name, typeof(RectTransform), typeof(T)).GetComponent<T>());
        configure?.Invoke(c);
        return c;
    }

    /// <summary>A panel as the scene holds it before it is opened: inactive, not yet awoken.</summary>
    static T Closed<T>(Action<T> configure) where T : Component => UI<T>(c => configure(Wire(c)), active: false);

    TitleManager title;
    SlotPanelManager slots;
    UIConfirmPopup confirm;

    /// <summary>The title scene: focus manager, title, slot, character, difficulty and intro panels.</summary>
    TitleManager Title()
    {
        Make<UIFocusManager>();
        confirm = Make<UIConfirmPopup>(p => Wire(p));
        var slotPrefab = Prefab<SlotItemBtn>(s => Get<Text>(s, "slotItemNumTxt").text = "1");
        slots = Closed<SlotPanelManager>(s => Set(Set(s, "slotItemBtnPrefab", slotPrefab), "confirmPopup", confirm));
        var characterBtns = Enumerable.Range(0, 2).Select(i => Make<CharacterStartBtn>(b => Wire(b))).ToList();
        var difficulty = Closed<DifficultyPanelManager>(d =>
        {
            Set(d, "difficultyItemPrefab", Prefab<DifficultyListItem>());
            Set(d, "difficultyLevelPanelManager", Make<DifficultyLevelPanelManager>(m => Wire(m)));
            Set(d, "prevArrowBtn", Make<DifficultyArrowBtn>(a => Wire(a)));
            Set(d, "nextArrowBtn", Make<DifficultyArrowBtn>(a => Set(Wire(a), "arrowType", ArrowType.Next)));
        });
        return title = Make<TitleManager>(t =>
        {
            t.titlePanelManager = Make<TitlePanelManager>(p => Wire(p));
            t.slotPanelManager = slots;
            t.characterPanelManager = Closed<CharacterPanelManager>(c => Set(c, "characterBtns", characterBtns));
            t.difficultyPanelManager = difficulty;
        });
    }

    List<SlotItemBtn> OpenSlots()
    {
        Host.Frame();
        Get<Button>(title.titlePanelManager, "startBtn").onClick.Invoke();
        Host.Frame();
        return Get<List<SlotItemBtn>>(slots, "slotItems");
    }

    // the slot panel lists the three slots and a slot is deleted through the confirm popup.
    [Fact]
    public void SlotIsDeletedThroughConfirmPopup()
    {
        Boot();
        SavedRun(0);
        Title();
        var items = OpenSlots();

        Assert.Equal(3, items.Count);
        Assert.Equal("1", Get<Text>(items[0], "slotItemNumTxt").text);
        Assert.Equal("29%", Get<Text>(items[0], "slotItemProgressTxt").text); // (deck 33 + relic 25) / 2
        Assert.True(Get<GameObject>(items[0], "slotItemDataPanel").activeSelf);
        Assert.True(Get<GameObject>(items[2], "slotItemEmptyPanel").activeSelf);
        Assert.Equal("3", Get<Text>(items[2], "slotItemNumTxt").text);

        Get<Button>(items[0], "slotItemDeleteBtn").onClick.Invoke();
        Get<Button>(confirm, "cancelBtn").onClick.Invoke();
        Host.Frames(2);
        Assert.True(gdm.SlotsaveDataList.ContainsKey(0));

        Get<Button>(items[0], "slotItemDeleteBtn").onClick.Invoke();
        Assert.True(Get<GameObject>(confirm, "panel").activeSelf);
        Get<Button>(confirm, "confirmBtn").onClick.Invoke();
        Host.Frames(2);

        Assert.False(Get<GameObject>(confirm, "panel").activeSelf);
        Assert.True(Get<GameObject>(items[0], "slotItemEmptyPanel").activeSelf);
        Assert.False(gdm.SlotsaveDataList.ContainsKey(0));
        Assert.False(gdm.StageProgressDataList.ContainsKey(0));
        bool? found = null;
        SaveService.Load<SlotSaveData>("Slot_0", (ok, _) => found = ok);
        Host.Frames(2);
        Assert.False(found);
        AssertNoExceptions();
    }

    // a slot without a run still lists its collection (no character shown); a slot with nothing
    // collected is cleared and its save removed.
    [Theory]
    [InlineData(true, true)]
    [InlineData(false, true)]
    [InlineData(false, false)]
    public void SlotListing(bool run, bool collected)
    {
        Boot();
        if (collected) SavedRun(0);
        else gdm.SelectGameSlot(0);
        if (!run) gdm.ProgressEnd();
        Title();
        var slot = OpenSlots()[0];
        Host.Frames(2);

        Assert.Equal(collected, Get<GameObject>(slot, "slotItemDataPanel").activeSelf);
        Assert.Equal(run, Get<GameObject>(slot, "slotItemCharacterPanel").activeSelf);
        Assert.Equal(!run, Get<GameObject>(slot, "slotItemCharacterNoData").activeSelf);
        Assert.Equal(collected, gdm.SlotsaveDataList.ContainsKey(0));
        AssertNoExceptions();
    }

    // a new slot opens the character panel on the title's panel stack (the back button pops it); a
    // saved run goes to the map, or to the tutorial while the tutorial is not cleared.
    [Theory]
    [InlineData(false, false, "")]
    [InlineData(true, false, "09_Tutorial")]
    [InlineData(true, true, "01_Map")]
    public void PickingSlotStartsOrResumes(bool saved, bool tutorialCleared, string scene)
    {
        Boot();
        if (saved) SavedRun(1, tutorialCleared);
        Title();
        var items = OpenSlots();
        items[1].OnPointerClick(null);
        Host.RunUntil(() => ActiveScene != "", 100);

        Assert.Equal(scene, ActiveScene);
        Assert.Equal(1, gdm.GameSlot);
        var characterPanel = title.characterPanelManager.gameObject;
        Assert.Equal(!saved, characterPanel.activeSelf);
        if (!saved)
        {
            Assert.True(gdm.SlotsaveDataList.ContainsKey(1)); // the new slot is made on selection
            Make<TitleBackBtn>().OnPointerClick(null);
            Assert.False(characterPanel.activeSelf);
            Assert.True(slots.gameObject.activeSelf);
        }
        else Assert.Equal(2, gdm.PlayerDeck.DeckList.Count); // the run's deck is loaded
        AssertNoExceptions();
    }

    // a new slot goes through character and difficulty to "01_Map" with the run's progress saved.
    [Fact]
    public void NewSlotGoesThroughCharacterAndDifficultyToMap()
    {
        Boot();
        Title();
        OpenSlots()[2].OnClick();
        var characterBtns = Get<List<CharacterStartBtn>>(title.characterPanelManager, "characterBtns");
        characterBtns[1].OnPointerClick(null); // character 1 is still locked in a new slot
        Assert.False(title.difficultyPanelManager.gameObject.activeSelf);
        characterBtns[0].OnPointerClick(null);
        Host.Frame();
        Assert.True(title.difficultyPanelManager.gameObject.activeSelf);

        Make<DifficultyStartBtn>(b => Wire(b)).OnPointerClick(null);
        Assert.True(Host.RunUntil(() => ActiveScene == "01_Map", 200));

        var progress = gdm.StageProgressDataList[2];
        Assert.Equal(0, progress.selectCharacter);
        Assert.Equal(0, progress.selectLevel);
        var saved = Load<StageProgressData>("Progress_2");
        Assert.Equal(80, saved.saveStats.MaxHp);
        Assert.Equal(new[] { 100, 100 }, saved.playerDecks.Select(d => d.id));
        Assert.Equal(new[] { 200 }, saved.ownedRelicIDs);
        AssertNoExceptions();
    }

    // a run's level-up unlocks join the reward pools of that run only, not of a later run in another slot.
    [Fact]
    public void UnlockedRewardsStayInTheirOwnRun()
    {
        Boot();
        gdm.SelectGameSlot(0);
        gdm.slotsaveData.characterExp[gdm.GetCharacterSoClone(0).ID] = 30; // levels 1 and 2: the rare scroll and the locked relic
        gdm.CreateStageProgressData(gdm.GetCharacterSoClone(0));
        Assert.Contains(rare, gdm.ScrollSOList);
        Assert.Contains(lockedRelic, gdm.RelicSOList);
        SavedRun(1);
        Assert.DoesNotContain(rare, gdm.ScrollSOList);
        Assert.DoesNotContain(lockedRelic, gdm.RelicSOList);
    }

    // the depth arrows stay within one past the character's clear level and wrap; the chosen abyss
    // level cuts starting hp from 16 and adds a curse scroll from 15.
    [Theory]
    [InlineData(-1, 1, 0, 80, 2)]
    [InlineData(2, 3, 3, 80, 2)]
    [InlineData(2, 4, 0, 80, 2)]
    [InlineData(15, -1, 16, 72, 3)]
    public void DifficultyDepthAndAbyssStart(int clearLevel, int steps, int depth, int hp, int decks)
    {
        Boot();
        Title();
        OpenSlots()[0].OnClick();
        gdm.slotsaveData.clearLevel[0] = clearLevel;
        Get<List<CharacterStartBtn>>(title.characterPanelManager, "characterBtns")[0].OnClick();
        Host.Frame();
        var panel = title.difficultyPanelManager;
        var arrow = Get<DifficultyArrowBtn>(panel, steps < 0 ? "prevArrowBtn" : "nextArrowBtn");
        for (int i = 0; i < Math.Abs(steps); i++) arrow.OnPointerClick(null);
        Assert.Equal(depth, Get<int>(panel, "currentDepth"));

        panel.OnClickStart();
        Assert.Equal(depth, gdm.stageProgressData.selectLevel);
        Assert.Equal(hp, gdm.stageProgressData.saveStats.MaxHp);
        Assert.Equal(decks, gdm.stageProgressData.playerDecks.Count);
        AssertNoExceptions();
    }

    // holding the intro's skip button skips it; the first time it makes the first run in slot 0 and
    // goes to the tutorial, afterwards it only closes the intro.
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void IntroSkip(bool seenBefore)
    {
        Boot();
        gdm.PublicData.isViewIntro = seenBefore;
        var skip = Make<IntroSkipBtn>(b => Wire(b));
        var intro = Make<IntroPanelManager>(p => Set(Wire(p), "introSkipBtn", skip));
        Host.Frame();
        skip.OnPointerDown(null); // held for 2 s

        Assert.Equal(!seenBefore, Host.RunUntil(() => ActiveScene == "09_Tutorial", 150));
        Assert.Equal(!seenBefore, gdm.StageProgressDataList.ContainsKey(0));
        if (seenBefore) Assert.False(intro.gameObject.activeSelf);
        var saved = Load<PublicSaveData>("Public");
        Assert.Equal(!seenBefore, saved.isViewIntro);
        AssertNoExceptions();
    }

    static QuestSO Quest(eExpQuest type, int baseExp, params int[] goals) =>
        Asset<QuestSO>(q => Set(Set(Set(q, "_questType", type), "_baseExp", baseExp), "_goalScore", goals.ToList()));

    UIBattleResultPanel ResultPanel(eResultType type)
    {
        var panel = Closed<UIBattleResultPanel>(p =>
        {
            Set(p, "brpScoreListItemPrefab", Prefab<UIBRPScoreListItem>());
            Set(p, "brpNDListItemPrefab", Prefab<UIBRPNDListItem>());
            Set(p, "brpNRListItemPrefab", Prefab<UIBRPNRListItem>());
            Set(p, "brpNCPanel", Make<UIBRPNCPanel>(c => Wire(c)));
            Set(p, "scrollVisual", Visuals());
        });
        panel.SetBRPType(type);
        panel.gameObject.SetActive(true); // as the battle shows it at the run's end
        Host.Frames(300);
        return panel;
    }

    // the run result scores the run's quests, saves the experience, shows the level-up unlocks.
    [Fact]
    public void RunResultSavesExperience()
    {
        Boot(Quest(eExpQuest.GetGold, 1), Quest(eExpQuest.NormalEnemy, 10, 1, 3, 5));
        SavedRun(0);
        gdm.mapDataSave = new Map.Map();
        gdm.stageProgressData.expQuestData.getGold = 35;
        gdm.stageProgressData.expQuestData.killEnemyCount[0] = 3;
        var panel = ResultPanel(eResultType.Fail);

        var saved = Load<SlotSaveData>("Slot_0");
        Assert.Equal(55, saved.characterExp[0]); // 35 gold + 2 enemy tiers of 10
        Assert.Equal(-1, saved.clearLevel[0]); // a fail records no clear
        Assert.True(saved.characterUnlock[1]);
        Assert.False(gdm.StageProgressDataList.ContainsKey(0)); // the run is over
        Assert.Equal("55", Get<Text>(panel, "brpResultAllScoreValTxt").text);
        Assert.Equal("25", Get<Text>(panel, "brpResultUnlockExpTxt").text); // two level-ups (10, 20), 25 of 30
        Assert.Equal("30", Get<Text>(panel, "brpResultUnlockMaxExpTxt").text);
        Assert.Equal(1f, Get<CanvasGroup>(panel, "brpResultConfirmCG").alpha);
        Assert.Single(Get<List<UIBRPNDListItem>>(panel, "brpNDListItems"));
        Assert.Single(Get<List<UIBRPNRListItem>>(panel, "brpNRListItems"));

        Get<Button>(panel, "brpResultConfirmBtn").onClick.Invoke();
        foreach (var (shown, ok) in new[] { ("brpNewDeckPanel", "brpNDConfirmBtn"), ("brpNewRelicPanel", "brpNRConfirmBtn"), ("brpNewCharacterPanel", "brpNCConfirmBtn") })
        {
            Assert.True(Get<GameObject>(panel, shown).activeSelf);
            Get<Button>(panel, ok).onClick.Invoke();
            Assert.False(Get<GameObject>(panel, shown).activeSelf);
        }
        Assert.False(Get<Button>(panel, "brpResultConfirmBtn").gameObject.activeSelf);
        AssertNoExceptions();
    }

    // experience is capped at the last level's total, and a clear records the clear level (a fail
    // records none: RunResultSavesExperience).
    [Theory]
    [InlineData(eResultType.Clear, 140, 150, 3)]
    [InlineData(eResultType.Clear, 150, 150, 3)]
    public void RunResultCapsExperienceAndRecordsClear(eResultType type, int exp, int savedExp, int clearLevel)
    {
        Boot(Quest(eExpQuest.GetGold, 1), Quest(eExpQuest.NormalEnemy, 10, 1, 3, 5));
        SavedRun(0);
        gdm.mapDataSave = new Map.Map();
        gdm.slotsaveData.characterExp[0] = exp;
        gdm.stageProgressData.selectLevel = 3;
        gdm.stageProgressData.expQuestData.getGold = 35;
        gdm.stageProgressData.expQuestData.killEnemyCount[0] = 3;
        ResultPanel(type);

        Assert.Equal(savedExp, gdm.slotsaveData.characterExp[0]);
        Assert.Equal(clearLevel, gdm.slotsaveData.clearLevel[0]);
        AssertNoExceptions();
    }

    // a MinDeck quest scores its base per goal tier reached, at most the goal (the other quests are
    // scored in RunResultSavesExperience).
    [Theory]
    [InlineData(eExpQuest.MinDeck, 10, new[] { 5, 2, 1 }, 20)]
    [InlineData(eExpQuest.MinDeck, 10, new[] { 1 }, 0)]
    public void ResultQuestScores(eExpQuest type, int baseExp, int[] goals, int exp)
    {
        Boot(Quest(type, baseExp, goals));
        SavedRun(0);
        gdm.mapDataSave = new Map.Map();
        gdm.stageProgressData.expQuestData.getGold = 7;
        gdm.stageProgressData.expQuestData.killEnemyCount[0] = 3; // deck holds 2 scrolls
        ResultPanel(eResultType.Fail);
        Assert.Equal(exp, gdm.slotsaveData.characterExp[0]);
        AssertNoExceptions();
    }

    // the final result lists each scroll of the deck once with its count; its button ends the run
    // and returns to the title.
    [Fact]
    public void FinalResultListsDeckAndEndsRun()
    {
        Boot();
        SavedRun(0);
        gdm.AddDeck(curse);
        var parent = new GameObject("Scrolls").transform;
        var rows = Enumerable.Range(0, 3).Select(i => Make<ScrollResult>(r => Wire(r).transform.SetParent(parent))).ToList();
        rows.ForEach(r => r.gameObject.SetActive(false));
        var result = Make<FinalResult>(f => Wire(Set(f, "_scrollParent", parent)));

        Assert.Equal(new[] { "S100X2", "S102X1" }, rows.Where(r => r.gameObject.activeSelf).Select(r => Get<Text>(r, "_scrollName").text));
        Get<Button>(result, "_resultBtn").onClick.Invoke();
        Assert.True(Host.RunUntil(() => ActiveScene == "00_Title", 100));
        Assert.False(gdm.StageProgressDataList.ContainsKey(0));
        AssertNoExceptions();
    }

    // the result's deck list shows one row per scroll and upgrade state, with its count.
    [Fact]
    public void ResultDeckListGroupsScrolls()
    {
        Boot();
        SavedRun(0);
        gdm.AddDeck(common, 1);
        var row = Prefab<UIResultDeckItem>();
        var list = Make<UIResultDeckPanel>(p => Wire(Set(Set(p, "talismanItemPrefab", row.gameObject), "scrollVisual", Visuals())));
        Host.Frame();

        var rows = Get<List<GameObject>>(list, "spawnedItems").Select(o => o.GetComponent<UIResultDeckItem>());
        Assert.Equal(new[] { "DeckName/Name_100 x2", "<color=#00FF00>DeckName/Name_100+</color> x1" },
            rows.Select(i => Get<Text>(i, "nameTxt").text + " " + Get<Text>(i, "countTxt").text));
        AssertNoExceptions();
    }

    // Jobs 12 and 2: choosing "select character" on the run result ends the run and the title reopens on
    // the character panel.
    [Fact]
    public void ResultReturnsToCharacterPanel()
    {
        Boot(Quest(eExpQuest.GetGold, 1));
        SavedRun(0);
        gdm.mapDataSave = new Map.Map();
        Get<Button>(ResultPanel(eResultType.Fail), "brpResultSelectCharacterBtn").onClick.Invoke();
        Assert.True(Host.RunUntil(() => ActiveScene == "00_Title", 100));
        Title();
        Host.Frame();
        Assert.True(title.characterPanelManager.gameObject.activeSelf);
        Assert.False(gdm.StageProgressDataList.ContainsKey(0));
        AssertNoExceptions();
    }

    /// <summary>The codex of a slot with a run, opened.</summary>
    UICodexPanel OpenCodex()
    {
        Boot();
        SavedRun(0);
        var codex = Codex();
        Host.Frame();
        codex.OpenPanel();
        return codex;
    }

    UICodexPanel Codex()
    {
        var deckItem = Prefab<UICodexDeckItem>(i => Set(i, "descHandler", i.gameObject.AddComponent<DescriptionHandler>()));
        var relicItem = Prefab<UICodexRelicItem>(i => Set(i, "descHandler", i.gameObject.AddComponent<DescriptionHandler>()));
        return Make<UICodexPanel>(p =>
        {
            Set(p, "deckItemPrefab", deckItem.gameObject);
            Set(p, "relicItemPrefab", relicItem.gameObject);
            Set(p, "uiScrollVisual", Visuals());
            Set(p, "unrollAnimator", Make<ScrollUnrollAnimator>(a => Wire(a)));
            Wire(p);
            var hovers = new[] { "allBtn", "basicBtn", "commonBtn", "uncommonBtn", "rareBtn", "dynamicCategoryBtn" }
                .Select(b => Wire(Get<Button>(p, b).gameObject.AddComponent<CategoryButtonHover>())).ToList();
            Set(p, "categoryButtons", hovers);
        });
    }

    static string[] Shown<T>(UICodexPanel codex, string list, string text) where T : Component =>
        Get<List<T>>(codex, list).Where(i => i.gameObject.activeSelf).Select(i => Get<Text>(i, text).text).ToArray();

    // the codex opens on the scroll tab and switches to the relic tab, showing what the slot has found.
    [Fact]
    public void CodexOpensOnBothTabs()
    {
        var codex = OpenCodex();
        Host.Frames(30);

        Assert.True(Get<GameObject>(codex, "codexPanel").activeSelf);
        // by rarity: basic (always known), common (in the run's deck), rare and curse not found
        Assert.Equal(new[] { "DeckName/Name_10000", "DeckName/Name_100", "???", "???" }, Shown<UICodexDeckItem>(codex, "spawnedDeckItems", "nameText"));
        Get<Button>(codex, "relicTabBtn").onClick.Invoke();
        Assert.Empty(Shown<UICodexDeckItem>(codex, "spawnedDeckItems", "nameText"));
        Assert.Equal(new[] { "RelicName/Relic_Name_200", "???", "???", "???" }, Shown<UICodexRelicItem>(codex, "spawnedRelicItems", "relicListNameTxt"));
        AssertNoExceptions();
    }

    // rarity filters show one rarity; the tab's own button filters curses on scrolls and events on relics.
    [Theory]
    [InlineData(false, "commonBtn", 1)]
    [InlineData(false, "dynamicCategoryBtn", 1)]
    [InlineData(false, "uncommonBtn", 0)]
    [InlineData(true, "dynamicCategoryBtn", 1)]
    [InlineData(true, "rareBtn", 1)]
    [InlineData(true, "allBtn", 4)]
    public void CodexFilters(bool relics, string button, int count)
    {
        var codex = OpenCodex();
        if (relics) Get<Button>(codex, "relicTabBtn").onClick.Invoke();
        Get<Button>(codex, button).onClick.Invoke();

        var shown = relics ? Shown<UICodexRelicItem>(codex, "spawnedRelicItems", "relicListNameTxt") : Shown<UICodexDeckItem>(codex, "spawnedDeckItems", "nameText");
        Assert.Equal(count, shown.Length);
        var hovers = Get<List<CategoryButtonHover>>(codex, "categoryButtons");
        Assert.Equal(new[] { Get<Button>(codex, button).GetComponent<CategoryButtonHover>() }, hovers.Where(h => Get<bool>(h, "_isSelected")));
        AssertNoExceptions();
    }
}
