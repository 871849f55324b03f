/*
 * Covers relics from the relic manager outward: acquiring relics and their battle numbers, when
 * each usage scope sets an effect up, which triggers reach which relics, temporary mystery relics
 * restored from the save, the battle reward panel, the school shop's stock, prices and removal,
 * the reward pickers and reward panels, and the scroll removal panel. NewRun makes the run with
 * the character's start relic and two copies of a start scroll, and scene objects are built after
 * it, MakeUi wiring each as its prefab holds it. RelicEffectBattleTests then takes every listed
 * relic effect, fills its serialized numbers, and plays a battle round and the win with it;
 * effects that count mystery battles also run as a temporary relic restored from the save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using AYellowpaper.SerializedCollections;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RelicShopTests : GameTest
{
    /// <summary>Records when the manager sets it up (with or without a player) and which triggers reach it.</summary>
    class ProbeEffect : BaseRelicEffect
    {
        /// <summary>
        /// Set by each test to choose which setups the manager runs.
        /// </summary>
        public RelicEffectUsageScope scope;
        public List<string> log = new List<string>();
        public override RelicEffectUsageScope UsageScope => scope;
        public override void Setup(Player player, Sprite sprite, UIRelicEffectVisualUtil visualUtil)
        {
            base.Setup(player, sprite, visualUtil);
            // A shop setup passes no player, so null is logged as shop and anything else as
            // player.
            log.Add(player == null ? "shop" : "player");
        }
        /// <summary>
        /// Logs the trigger's name only; the base behaviour is not run.
        /// </summary>
        public override void Trigger(RelicEffectTrigger trigger, Entity target) => log.Add(trigger.ToString());
    }

    /// <summary>
    /// Sets each named field on a new effect, such as bonusDamage or shieldAmount.
    /// </summary>
    static T Effect<T>(params (string field, object value)[] fields) where T : BaseRelicEffect, new()
    {
        var effect = new T();
        foreach (var (field, value) in fields) Set(effect, field, value);
        return effect;
    }

    /// <summary>
    /// triggerEvents lists the triggers this relic is meant to answer to.
    /// </summary>
    static RelicSO Relic(int id, BaseRelicEffect effect, eObjectRarity rarity = eObjectRarity.Common, params RelicEffectTrigger[] on)
        => Item<RelicSO>(id, rarity, r => { Set(r, "effect", effect); Set(r, "triggerEvents", on); });

    /// <summary>
    /// One level whose effect list is empty, enough for a scroll to sit in the deck and be removed.
    /// </summary>
    static ScrollSO Scroll(int id, eObjectRarity rarity = eObjectRarity.Common)
        => Item<ScrollSO>(id, rarity, s =>
        {
            var level = new LevelEffect();
            Set(level, "effects", new BaseDeckEffect[0]);
            Set(s, "levelEffects", new List<LevelEffect> { level });
        });

    /// <summary>The boot scene's managers and a new run made the way the game makes one (slot 0, the character's start deck and relic).</summary>
    static GameDataManager NewRun(RelicSO startRelic, ScrollSO startScroll, List<ScrollSO> scrolls = null,
        List<RelicSO> relics = null, List<TemporaryRelicSO> mystery = null)
    {
        // The start deck holds two copies of startScroll, which is why saved decks begin 10000,
        // 10000 in these tests.
        var hero = CharacterOf(50, startRelic, new SerializedDictionary<SpawnableSO, int> { { startScroll, 2 } });
        // The start lists hold only the given start scroll and relic; the reward pools are empty
        // unless passed in.
        return NewRunFor(hero, configure: g =>
        {
            Set(g, "baseScrollSOList", new List<ScrollSO> { startScroll });
            Set(g, "scrollSOList", scrolls ?? new List<ScrollSO>());
            Set(g, "baseRelicSOList", new List<RelicSO> { startRelic });
            Set(g, "relicSOList", relics ?? new List<RelicSO>());
            Set(g, "relicSOMysteryEventRewardList", mystery ?? new List<TemporaryRelicSO>());
        });
    }

    /// <summary>The battle scene's player with its relic manager; not in a battle until a BattleSystem is set.</summary>
    static Player MakePlayer()
    {
        var cam = new GameObject("Main Camera") { tag = "MainCamera" };
        cam.AddComponent<Camera>();
        var relics = Make<RelicManager>();
        var stats = Make<UIEntityStatPanel>(p =>
        {
            Set(p, "shieldObj", new GameObject("Shield"));
            Set(p, "shieldTxt", Make<Text>());
        });
        var player = Make<Player>(p =>
        {
            Set(p, "reticle", Make<Reticle>());
            Set(p, "relicMgr", relics);
            Set(p, "statusMgr", Make<EntityStatusManager>());
            Set(p, "uiEntityStatPanel", stats);
            // The player's Stats is the run's saveStats object itself, so changes during these
            // tests act on the run's data.
            Set(p, "<Stats>k__BackingField", GameDataManager.instance.stageProgressData.saveStats);
        });
        // The manager gets its player back reference only after the player exists.
        Set(relics, "player", player);
        return player;
    }

    /// <summary>A UI scene object, wired as its prefab holds it (arrays get three parts, description handlers too), configured, then woken.</summary>
    static T MakeUi<T>(Action<T> configure = null, Transform parent = null) where T : Component
        => UI<T>(c =>
        {
            Wire(c, 3, typeof(DescriptionHandler));
            configure?.Invoke(c);
        }, parent);

    /// <summary>A prefab the game instantiates (a live object here, kept out of the lists it fills).</summary>
    static T Template<T>() where T : Component => MakeUi<T>();

    /// <summary>
    /// The shop is given only the parent transforms; the arrays are kept so tests can press each
    /// slot's buttons.
    /// </summary>
    static T[] Slots<T>(Transform parent, int count) where T : Component
        => Enumerable.Range(0, count).Select(_ => MakeUi<T>(parent: parent)).ToArray();

    /// <summary>The shop scene's objects, woken; the shop shows its stock after the turn banner.</summary>
    static (UISchoolShopPanel, RelicManager, UIShopItemSlot[], UIShopItemSlot[], UIShopRemoveItemSlot, UIDeckListPanel) OpenShop()
    {
        Make<UGSAnalyticsManager>();
        var visuals = Visuals();
        var relics = Make<RelicManager>();
        var inventory = MakeUi<RelicInventory>(i => { Set(i, "relicMgr", relics); Set(i, "relicIconPrefab", Template<RelicItem>().gameObject); });
        // A made UnityEvent, since a serialized one in the scene is never null.
        var turn = MakeUi<UIBattleTurnPanel>(t => t.onTurnSequenceComplete = new UnityEngine.Events.UnityEvent());
        var deckList = MakeUi<UIDeckListPanel>(d => { Set(d, "scrollVisual", visuals); Set(d, "itemSlotPrefab", Template<UIDeckItemSlot>()); });
        var result = MakeUi<UIResultDeckListPanel>(r => { Set(r, "scrollVisual", visuals); Set(r, "removeDeckSlotItem", MakeUi<RemoveDeckSlotItem>()); });
        var remove = MakeUi<UIShopRemoveItemSlot>();
        var scrollRow = new GameObject("Scrolls").transform;
        var relicRow = new GameObject("Relics").transform;
        // Four scroll slots and three relic slots.
        var scrollSlots = Slots<UIShopItemSlot>(scrollRow, 4);
        var relicSlots = Slots<UIShopItemSlot>(relicRow, 3);
        var shop = MakeUi<UISchoolShopPanel>(p =>
        {
            Set(p, "uiBattleTurnPanel", turn);
            Set(p, "relicInventory", inventory);
            Set(p, "deckListPanel", deckList);
            Set(p, "uiResultDeckPanel", result);
            Set(p, "scrollVisual", visuals);
            Set(p, "scrollSlotParent", scrollRow);
            Set(p, "relicSlotParent", relicRow);
            Set(p, "removeSlotUI", remove);
            Set(p, "bgFillImages", new List<Image>());
        });
        // The stock is taken as ready once the remove slot has data; on a timeout the message
        // carries the whole log.
        Assert.True(Host.RunUntil(() => remove.SlotData != null, 200), string.Join("\n", Host.Log));
        return (shop, relics, scrollSlots, relicSlots, remove, deckList);
    }

    [Fact]
    public void RelicManagerAcquiresRelicsAndTheirEffectsChangeTheBattleNumbers()
    {
        // The seal adds 4 to the first attack; the shield relic gives 5 at the start.
        var seal = Relic(1, Effect<FirstAttackBonusEffect>(("bonusDamage", 4)));
        var shield = Relic(2, Effect<StartShieldEffect>(("shieldAmount", 5)));
        var gdm = NewRun(seal, Scroll(10000));
        var player = MakePlayer();
        var relics = player.RelicMgr;
        // The start relic is already in the manager from the save when the player wakes.
        Assert.Equal(new[] { seal }, relics.GetAllRuntimeRelics().Select(r => r.RelicSO));

        Assert.NotNull(relics.AcquireRelic(shield));
        // A second acquire of the same relic returns null and adds nothing, so the owned ids stay
        // 1, 2.
        Assert.Null(relics.AcquireRelic(shield));
        Assert.Equal(new[] { 1, 2 }, gdm.stageProgressData.ownedRelicIDs);

        relics.SetupForBattle();
        // Two turn starts leave the shield at 5, not 10.
        relics.RunPostTurnStartHandlers();
        relics.RunPostTurnStartHandlers();
        Assert.Equal(5, player.ShieldPoint);
        // 6 becomes 10 on the first attack (6 + 4) and stays 6 afterwards.
        Assert.Equal(10, player.GetModifiedDamage(6));
        Assert.Equal(6, player.GetModifiedDamage(6));
        AssertNoExceptions();
    }

    /// <summary>
    /// The log reads in three parts split by /: acquire, battle setup, shop setup. Global is set up
    /// with the player in battle and without one in the shop, Battle only in battle, ShopOnly only
    /// in the shop, AcquireOnly only when acquired.
    /// </summary>
    [Theory]
    [InlineData(RelicEffectUsageScope.Global, "/player/shop")]
    [InlineData(RelicEffectUsageScope.Battle, "/player/")]
    [InlineData(RelicEffectUsageScope.ShopOnly, "//shop")]
    [InlineData(RelicEffectUsageScope.AcquireOnly, "player//")]
    public void UsageScopeDecidesWhenARelicIsSetUp(RelicEffectUsageScope scope, string expected)
    {
        var probe = new ProbeEffect { scope = scope };
        // The start relic is a plain effect; the probe comes in only through AcquireRelic.
        NewRun(Relic(1, Effect<FirstAttackBonusEffect>()), Scroll(10000));
        var relics = MakePlayer().RelicMgr;

        relics.AcquireRelic(Relic(2, probe));
        probe.log.Add("/");
        relics.SetupForBattle();
        probe.log.Add("/");
        relics.SetupForShop();

        Assert.Equal(expected, string.Concat(probe.log)); // the runtime copy shares the probe's log
    }

    /// <summary>
    /// Only OnShopVisit is fired. It reaches a Global relic that lists it, not one listing
    /// OnAttack, and a Battle relic only once the player has a battle system.
    /// </summary>
    [Theory]
    [InlineData(RelicEffectUsageScope.Global, RelicEffectTrigger.OnShopVisit, false, "OnShopVisit")]
    [InlineData(RelicEffectUsageScope.Global, RelicEffectTrigger.OnAttack, false, "")]
    [InlineData(RelicEffectUsageScope.Battle, RelicEffectTrigger.OnShopVisit, false, "")]
    [InlineData(RelicEffectUsageScope.Battle, RelicEffectTrigger.OnShopVisit, true, "OnShopVisit")]
    public void TriggerReachesOnlyListedRelicsAndBattleRelicsOnlyInBattle(RelicEffectUsageScope scope, RelicEffectTrigger listed, bool inBattle, string expected)
    {
        var probe = new ProbeEffect { scope = scope };
        NewRun(Relic(1, Effect<FirstAttackBonusEffect>()), Scroll(10000));
        var player = MakePlayer();
        // A disabled BattleSystem marks the player as in battle without running any battle.
        if (inBattle) player.SetBattleSystem(Make<BattleSystem>(b => b.enabled = false));
        player.RelicMgr.AcquireRelic(Relic(2, probe, on: listed));
        // Clears the setup entries so only trigger names remain.
        probe.log.Clear();

        player.RelicMgr.Trigger(RelicEffectTrigger.OnShopVisit, null);

        Assert.Equal(expected, string.Concat(probe.log));
    }

    [Fact]
    public void MysteryRelicIsRestoredAsTemporaryAndWorksOnlyOnceActivated()
    {
        // A temporary relic giving 3 shield, known to the run through the mystery reward list.
        var temp = Item<TemporaryRelicSO>(30, eObjectRarity.Common, r => Set(r, "effect", Effect<StartShieldEffect>(("shieldAmount", 3))));
        var gdm = NewRun(Relic(1, Effect<FirstAttackBonusEffect>()), Scroll(10000), mystery: new List<TemporaryRelicSO> { temp });
        // Saved as id 30 with 2 battles left; the relic manager rebuilds it when the player is
        // made.
        gdm.stageProgressData.mysteryRelicList.Add(new TemporaryRelicSaveData(30, 2));
        var player = MakePlayer();
        var relics = player.RelicMgr;

        var runtime = relics.GetAllRuntimeRelics().Single(r => r.IsTemporary);
        Assert.Same(temp, runtime.RelicSO);
        // DisplayCount shows the 2 battles left.
        Assert.Equal(2, runtime.Effect.DisplayCount);
        relics.SetupForBattle();
        // Before activation it does nothing: no shield at the turn start.
        relics.RunPostTurnStartHandlers();
        Assert.Equal(0, player.ShieldPoint);

        // Activation returns the same runtime relic the manager already held.
        Assert.Same(runtime, relics.ActivateTemporaryRelic(temp));
        relics.RunPostTurnStartHandlers();
        Assert.Equal(3, player.ShieldPoint);
        // Even activated, it is not counted as owned.
        Assert.DoesNotContain(30, gdm.stageProgressData.ownedRelicIDs);
        AssertNoExceptions();
    }

    [Fact]
    public void BattleRewardHandsOutAScrollAndARelicThenSavesAndReturnsToTheMap()
    {
        var scroll = Scroll(11);
        var relic = Relic(20, Effect<StartShieldEffect>(("shieldAmount", 5)), eObjectRarity.Uncommon);
        var gdm = NewRun(Relic(1, Effect<FirstAttackBonusEffect>()), Scroll(10000), new List<ScrollSO> { scroll }, new List<RelicSO> { relic });
        // An elite node, so the reward offers a relic as well as a scroll.
        gdm.currentNode = Map.NodeType.EliteEnemy;
        gdm.mapDataSave = new Map.Map();
        Make<UGSAnalyticsManager>();
        var player = MakePlayer();
        // A disabled battle system that only holds the player for the panel.
        var battle = Make<BattleSystem>(b => { b.enabled = false; Set(b, "player", player); });
        var decks = Enumerable.Range(0, 4).Select(_ => MakeUi<UIBRPDeckListItem>()).ToArray();
        var relicItems = Enumerable.Range(0, 3).Select(_ => MakeUi<UIBRPRelicListItem>()).ToArray();
        var panel = MakeUi<UIBattleRewardPanel>(p =>
        {
            Set(p, "rewardCalculator", Make<RewardCalculator>());
            Set(p, "scrollVisual", Visuals());
            Set(p, "battleSystem", battle);
            Set(p, "brpDeckListItems", decks);
            Set(p, "brpRelicListItems", relicItems);
            Get<Button>(p, "brpDeckGetBtn").gameObject.AddComponent<CanvasGroup>();
            Get<Button>(p, "brpRelicGetBtn").gameObject.AddComponent<CanvasGroup>();
        });
        var click = Get<Button>(panel, "brpClickPanel");
        // The panel is ready once its click catcher is active; a timeout prints the log.
        Assert.True(Host.RunUntil(() => click.gameObject.activeSelf, 200), string.Join("\n", Host.Log));

        click.onClick.Invoke();
        Host.Frames(60);
        // Only scroll 11 is in the pool, so just the first of four deck items is shown.
        Assert.Equal(new[] { true, false, false, false }, decks.Select(d => d.gameObject.activeSelf));
        decks[0].BRPDeckListItemBtn.onClick.Invoke();
        Get<Button>(panel, "brpDeckGetBtn").onClick.Invoke();
        Host.Frames(60);
        // The first relic item is selected without a click.
        Assert.True(relicItems[0].IsSelected);
        Get<Button>(panel, "brpRelicGetBtn").onClick.Invoke();

        Assert.True(Host.RunUntil(() => ActiveScene == "01_Map", 300));
        var saved = Load<StageProgressData>($"{gdm.GetSaveKey(SaveKey.Progress)}0");
        // The deck is the two start scrolls plus 11; the relics are start relic 1 and reward 20,
        // which is also recorded as presented.
        Assert.Equal(new[] { 10000, 10000, 11 }, saved.playerDecks.Select(d => d.id));
        Assert.Equal(new[] { 1, 20 }, saved.ownedRelicIDs);
        Assert.Contains(20, saved.presentedRelicIDs);
        // Back on the map, the player's relic manager holds no runtime relics.
        Assert.Empty(player.RelicMgr.GetAllRuntimeRelics());
        AssertNoExceptions();
    }

    [Fact]
    public void ShopSellsAScrollAndARelicAndRemovesAScroll()
    {
        // The start relic halves shop prices.
        var card = Relic(1, Effect<ShopDiscountEffect>(("discountRate", 0.5f)));
        var scrolls = new List<ScrollSO> { Scroll(11), Scroll(12, eObjectRarity.Uncommon), Scroll(13, eObjectRarity.Rare) };
        var relic = Relic(20, Effect<StartShieldEffect>(("shieldAmount", 5)));
        var gdm = NewRun(card, Scroll(10000), scrolls, new List<RelicSO> { relic });
        gdm.stageProgressData.gold = 1000;
        gdm.mapDataSave = new Map.Map();
        var (shop, relics, scrollSlots, relicSlots, remove, deckList) = OpenShop();

        var scrollSlot = scrollSlots[0].SlotData;
        // An original price of 100 shows 50, or 25 when the slot also carries its own discount.
        Assert.Equal(Mathf.RoundToInt(scrollSlot.OriginalPrice * (scrollSlot.IsDiscounted ? 0.25f : 0.5f)), scrollSlot.Price);
        Get<Button>(scrollSlots[0], "buyButton").onClick.Invoke();
        var relicSlot = relicSlots[0].SlotData;
        Assert.Same(relic, relicSlot.Item);
        Get<Button>(relicSlots[0], "buyButton").onClick.Invoke();
        // Gold drops by exactly the two shown prices.
        Assert.Equal(1000 - scrollSlot.Price - relicSlot.Price, gdm.stageProgressData.gold);
        Assert.NotNull(relics.GetRelic<StartShieldEffect>());

        // Removal opens the deck list with all three scrolls: the two start copies and the one
        // just bought.
        Get<Button>(remove, "buyButton").onClick.Invoke();
        var picks = Get<Transform>(deckList, "container").GetComponentsInChildren<UIDeckItemSlot>();
        Assert.Equal(3, picks.Length);
        // Removing the bought scroll returns the deck to the two start copies.
        picks.Single(s => s.GetDeckData().SO.ID == scrollSlot.Item.Id).Toggle.isOn = true;
        Get<Button>(deckList, "confirmBtn").onClick.Invoke();
        Assert.True(Host.RunUntil(() => remove.SlotData.IsSoldOut, 200));
        // The first removal costs 50, and the halving relic does not change that.
        Assert.Equal(1000 - scrollSlot.Price - relicSlot.Price - 50, gdm.stageProgressData.gold);

        Get<Button>(shop, "leaveBtn").onClick.Invoke();
        Assert.True(Host.RunUntil(() => ActiveScene == "01_Map", 300));
        var saved = Load<StageProgressData>($"{gdm.GetSaveKey(SaveKey.Progress)}0");
        Assert.Equal(new[] { 10000, 10000 }, saved.playerDecks.Select(d => d.id));
        Assert.Equal(new[] { 1, 20 }, saved.ownedRelicIDs);
        // The removal is counted, which raises the next removal's price (see the price theory).
        Assert.Equal(1, saved.removeUseCount);
        Assert.Equal(gdm.stageProgressData.gold, saved.gold);
        AssertNoExceptions();
    }

    /// <summary>
    /// The pool holds 21 (already shown), 22, 23 and 24 (owned); a plain enemy gives none, while a
    /// boss or a challenge gives 22 and 23 even when three are asked for.
    /// </summary>
    [Theory]
    [InlineData(Map.NodeType.Enemy, false, new int[0])]
    [InlineData(Map.NodeType.Boss, false, new[] { 22, 23 })]
    [InlineData(Map.NodeType.Enemy, true, new[] { 22, 23 })]
    public void RewardRelicsSkipOwnedAndShownOnesAndComeOnlyFromEliteBossOrChallenge(Map.NodeType node, bool challenge, int[] expected)
    {
        var shown = Relic(21, Effect<FirstAttackBonusEffect>(), eObjectRarity.Rare);
        var owned = Relic(24, Effect<FirstAttackBonusEffect>());
        var pool = new List<RelicSO> { shown, Relic(22, Effect<FirstAttackBonusEffect>(), eObjectRarity.Rare), Relic(23, Effect<FirstAttackBonusEffect>()), owned };
        var gdm = NewRun(Relic(1, Effect<FirstAttackBonusEffect>()), Scroll(10000), relics: pool);
        gdm.PresentedRelics.Add(shown);
        gdm.AddRelic(owned);
        gdm.currentNode = node;

        var picked = Make<RewardCalculator>().PickRelics(3, challenge).Select(r => r.data.ID);

        // The boss's order is checked as given, the challenge's only after sorting.
        Assert.Equal(expected, challenge ? picked.OrderBy(id => id) : picked);
        // Every relic picked is added to PresentedRelics next to 21.
        Assert.Equal(new[] { 21 }.Concat(expected).OrderBy(id => id), gdm.PresentedRelics.Select(r => r.ID).OrderBy(id => id));
    }

    /// <summary>
    /// A boss with a bonus of 30 draws rare 13 then 11 and the rate ends at 2; a plain enemy with
    /// none draws 11 and the rate goes from 0 to 1.
    /// </summary>
    [Theory]
    [InlineData(Map.NodeType.Boss, 30f, new[] { 13, 11 }, 2f)]
    [InlineData(Map.NodeType.Enemy, 0f, new[] { 11 }, 1f)]
    public void RareScrollChanceBuildsUpAndResetsWhenARareIsDrawn(Map.NodeType node, float bonus, int[] expected, float bonusAfter)
    {
        var gdm = NewRun(Relic(1, Effect<FirstAttackBonusEffect>()), Scroll(10000), new List<ScrollSO> { Scroll(11), Scroll(13, eObjectRarity.Rare) });
        gdm.currentNode = node;
        gdm.stageProgressData.scrollRareBonusRate = bonus;

        var picked = Make<RewardCalculator>().PickDecks(expected.Length);

        Assert.Equal(expected, picked.Select(r => r.data.ID));
        Assert.Equal(bonusAfter, gdm.stageProgressData.scrollRareBonusRate);
    }

    /// <summary>
    /// Removal costs 50 at first and 110 after two removals; the multiplier relic triples that to
    /// 330 and triples every undiscounted scroll price.
    /// </summary>
    [Theory]
    [InlineData(false, 0, 50)]
    [InlineData(false, 2, 110)]
    [InlineData(true, 2, 330)]
    public void ShopPricesFollowTheRemoveCountAndTheCostMultiplierRelic(bool multiplier, int removed, int removePrice)
    {
        var start = multiplier ? Relic(1, Effect<GoldCostMultiplierEffect>()) : Relic(1, Effect<FirstAttackBonusEffect>());
        var gdm = NewRun(start, Scroll(10000), new List<ScrollSO> { Scroll(11), Scroll(13, eObjectRarity.Rare) });
        gdm.RemoveUseCount = removed;

        var (_, _, scrollSlots, _, remove, _) = OpenShop();

        Assert.Equal(removePrice, remove.SlotData.Price);
        // The first stocked, undiscounted scroll slot; an empty slot's data is null.
        var slot = scrollSlots.Select(s => s.SlotData).First(d => d != null && !d.IsDiscounted);
        Assert.Equal(slot.OriginalPrice * (multiplier ? 3 : 1), slot.Price);
    }

    [Fact]
    public void ShopWithTooLittleGoldShowsThePopupAndSellsNothing()
    {
        var gdm = NewRun(Relic(1, Effect<FirstAttackBonusEffect>()), Scroll(10000), new List<ScrollSO> { Scroll(11), Scroll(13, eObjectRarity.Rare) });
        gdm.stageProgressData.gold = 20; // below every price, a halved one included
        var (shop, _, scrollSlots, _, remove, deckList) = OpenShop();
        var popup = Get<GameObject>(shop, "notEnoughGoldPopup");
        popup.SetActive(false);
        Get<GameObject>(deckList, "panelRoot").SetActive(false); // both start closed in the scene

        // Both presses fail for lack of gold: the popup opens, the deck list stays closed, and the
        // deck, gold and slot are left as they were.
        Get<Button>(scrollSlots[0], "buyButton").onClick.Invoke();
        Get<Button>(remove, "buyButton").onClick.Invoke();

        Assert.True(popup.activeSelf);
        Assert.False(Get<GameObject>(deckList, "panelRoot").activeSelf);
        Assert.Equal(2, gdm.PlayerDeck.DeckList.Count);
        Assert.Equal(20, gdm.stageProgressData.gold);
        Assert.False(scrollSlots[0].SlotData.IsSoldOut);
    }

    /// <summary>The reward panel after a won fight at the node: its scroll group and its relic group.</summary>
    static (RewardUIGroup decks, RewardUIGroup relics) RewardPanel(GameDataManager gdm, Map.NodeType node)
    {
        // The node type is set before the panel exists, since what it offers depends on the node.
        gdm.currentNode = node;
        gdm.mapDataSave = new Map.Map();
        var battle = Make<BattleSystem>(b => { b.enabled = false; Set(b, "player", MakePlayer()); });
        // Each group gets its own panel, item parent, toggle group and buttons.
        RewardUIGroup Group() => new RewardUIGroup
        {
            panel = new GameObject("Panel"), rewardParent = new GameObject("Rewards").transform, rewarditemPrefab = Template<UIRewardItem>().gameObject,
            toggleGroup = MakeUi<ToggleGroup>(), getRewardBtn = MakeUi<Button>(), skipBtn = MakeUi<Button>(),
        };
        RewardUIGroup decks = Group(), relics = Group();
        // The panel is made last, with both groups and a battle that holds a player.
        MakeUi<SelectReward_Temp>(p => { Set(p, "battleSystem", battle); Set(p, "deckRewardUI", decks); Set(p, "relicRewardUI", relics); });
        return (decks, relics);
    }

    [Fact]
    public void BossRewardPanelHandsOutAChosenScrollAndRelicThenReturnsToTheMap()
    {
        var gdm = NewRun(Relic(1, Effect<FirstAttackBonusEffect>()), Scroll(10000), new List<ScrollSO> { Scroll(11), Scroll(13, eObjectRarity.Rare) },
            new List<RelicSO> { Relic(21, Effect<FirstAttackBonusEffect>()), Relic(22, Effect<FirstAttackBonusEffect>(), eObjectRarity.Rare) });
        var (decks, relics) = RewardPanel(gdm, Map.NodeType.Boss);

        // Checks the offer count and that get stays disabled until a toggle is on, then picks and
        // confirms.
        void Pick(RewardUIGroup group, int index, int count)
        {
            var items = group.rewardParent.GetComponentsInChildren<UIRewardItem>();
            Assert.Equal(count, items.Length);
            Assert.False(group.getRewardBtn.interactable);
            items[index].Toggle.isOn = true;
            group.getRewardBtn.onClick.Invoke();
        }
        Pick(decks, 0, 1); // a boss offers rares only, and one rare exists
        // Taking the scroll opens the relic group.
        Assert.True(relics.panel.activeSelf);
        Host.Frame();
        Pick(relics, 0, 1);

        Assert.True(Host.RunUntil(() => ActiveScene == "01_Map", 300));
        var saved = Load<StageProgressData>($"{gdm.GetSaveKey(SaveKey.Progress)}0");
        Assert.Equal(new[] { 10000, 10000, 13 }, saved.playerDecks.Select(d => d.id));
        // Relic 22 is the only rare, and the boss offers only it.
        Assert.Equal(new[] { 1, 22 }, saved.ownedRelicIDs);
        AssertNoExceptions();
    }

    [Theory]
    [InlineData(true, true)]   // a skipped scroll still leads to the elite's one relic
    [InlineData(false, false)] // with every relic owned, the chosen scroll goes straight back to the map
    public void EliteRewardPanelGivesItsRelicAfterTheScrollOrReturnsToTheMapWhenNoneIsLeft(bool skipScroll, bool relicLeft)
    {
        var relic = Relic(21, Effect<FirstAttackBonusEffect>());
        var gdm = NewRun(Relic(1, Effect<FirstAttackBonusEffect>()), Scroll(10000), new List<ScrollSO> { Scroll(12, eObjectRarity.Uncommon) }, new List<RelicSO> { relic });
        // Owning the only relic leaves the elite nothing to give.
        if (!relicLeft) gdm.AddRelic(relic);
        var (decks, relics) = RewardPanel(gdm, Map.NodeType.EliteEnemy);

        if (!skipScroll) decks.rewardParent.GetComponentInChildren<UIRewardItem>().Toggle.isOn = true;
        (skipScroll ? decks.skipBtn : decks.getRewardBtn).onClick.Invoke();
        Assert.Equal(relicLeft, relics.panel.activeSelf);
        // Get is pressed without the test setting a toggle.
        if (relicLeft) relics.getRewardBtn.onClick.Invoke();

        Assert.True(Host.RunUntil(() => ActiveScene == "01_Map", 300));
        var saved = Load<StageProgressData>($"{gdm.GetSaveKey(SaveKey.Progress)}0");
        Assert.Equal(skipScroll ? new[] { 10000, 10000 } : new[] { 10000, 10000, 12 }, saved.playerDecks.Select(d => d.id));
        Assert.Equal(new[] { 1, 21 }, saved.ownedRelicIDs);
        AssertNoExceptions();
    }

    [Fact]
    public void RemoveScrollPanelRemovesTheCheckedScrollOnce()
    {
        var gdm = NewRun(Relic(1, Effect<FirstAttackBonusEffect>()), Scroll(10000), new List<ScrollSO> { Scroll(11) });
        // A copy of scroll 11 joins the two start copies, three in all.
        gdm.AddDeck(gdm.ScrollSOList[0]);
        var list = new GameObject("List", typeof(RectTransform)).transform;
        UIDeckItemSlot Slot() => MakeUi<UIDeckItemSlot>(s =>
        {
            Set(s, "toggle", s.gameObject.AddComponent<Toggle>()); // the card itself is the toggle
            Set(s.gameObject.AddComponent<UIDissolveEffect>(), "dissolveMat", new Material((Shader)null));
        });
        // The list already holds one slot, yet the count checked after opening is the deck's
        // three.
        Slot().transform.SetParent(list, false);
        var panel = MakeUi<UIRemoveScrollPanel>(p =>
        {
            Set(p, "scrollVisual", Visuals());
            Set(p, "deckItemPrefab", Slot().gameObject);
            Set(p, "deckItemParent", list);
        });
        Host.Frame();
        int removed = 0;
        // The callback counts how many removals are reported.
        panel.OpenRemoveScrollPanel(() => removed++);

        var slots = list.GetComponentsInChildren<UIDeckItemSlot>();
        Assert.Equal(3, slots.Length);
        slots.Single(s => s.GetDeckData().SO.ID == 11).Toggle.isOn = true;
        var confirm = Get<Button>(panel, "confirmRemoveBtn");
        // Confirming twice removes once: the callback runs once, one 11 is gone and the panel is
        // closed.
        confirm.onClick.Invoke();
        confirm.onClick.Invoke();

        Assert.Equal(1, removed);
        Assert.Equal(new[] { 10000, 10000 }, gdm.PlayerDeck.DeckList.Select(d => d.SO.ID));
        Assert.False(Get<GameObject>(panel, "removeScrollPanel").activeSelf);
        AssertNoExceptions();
    }
}

/// <summary>The relic family: each effect, owned by the player, goes through a battle on the fixture's scene.</summary>
public class RelicEffectBattleTests : BattleTest
{
    // Left out: BaseRelicEffect, BaseStartBattleEffect, BaseDynamicEffectOnLowHealth, BaseSpawnScrollThresholdEffect (abstract bases).
    public static IEnumerable<object[]> Effects => new[]
    {
        typeof(AddDisarrayStrengEffect), typeof(AllScrollDamageUpEffect), typeof(ApplyBleedOnHpDamageEffect), typeof(ApplyDebuffOnPerfectBlockEffect),
        typeof(ApplyPoisonToAllOnFirstTurnEffect), typeof(ApplyVulnerableOnDamagedEffect), typeof(ApplyVulnerableOnHighDamageEffect), typeof(BasicDamageUpEffect),
        typeof(BonusDamage), typeof(CollectScroll), typeof(CompoundRelicEffect), typeof(CriticalOnLowHealthEffect), typeof(DamageAllOnKillEffect),
        typeof(DebuffAllEnemiesOnFirstTurnEffect), typeof(DoubleEdgedBladeEffect), typeof(DynamicStrengthOnLowHealthEffect), typeof(EnhanceDebuffEffect),
        typeof(EnhanceSplitProjectileEffect), typeof(ExtendWispDurationEffect), typeof(ExtraShotRelicEffect), typeof(FirstAttackBonusEffect),
        typeof(FirstDamageReductionEffect), typeof(FirstTurnStrengthEffect), typeof(FixedAngleShotEffect), typeof(FullHPWeakenEffect),
        typeof(GainAndUpgradeScrollsEffect), typeof(GoldBonusEffect), typeof(GoldCostMultiplierEffect), typeof(GrantBuffOnBattleStartEffect),
        typeof(GrantBuffOnNthShotEffect), typeof(GrantCounterOnNthScrollEffect), typeof(HealOnShopVisitEffect), typeof(IncreaseCritChanceEffect),
        typeof(IncreaseSpawnCountEffect), typeof(IncreaseStrengthOnHitCountEffect), typeof(MaxHpUpEffect), typeof(NoAttackStrengthEffect),
        typeof(ReduceProtectionEffect), typeof(ReflectDamageOnMyTurnEffect), typeof(RewardCountControlEffect), typeof(ScrollHitShieldEffect),
        typeof(ScrollHitTriggerDamageEffect), typeof(ScrollOnSeventhEffect), typeof(SelfDamageReduceEffect), typeof(ShopDiscountEffect),
        typeof(SpawnScrollCounterAttackEffect), typeof(SpawnScrollCounterHealEffect), typeof(SpawnScrollCounterShieldEffect), typeof(SpawnScrollOnKill),
        typeof(SpawnScrollOnNthTurnEffect), typeof(SpawnScrollsOnBattleStart), typeof(SpawnScrollsOnFirstHitEffect), typeof(SpecificDebuffImmunityEffect),
        typeof(StartHealEffect), typeof(StartReflectBuffEffect), typeof(StartShieldEffect), typeof(StrengthOnBattleEffect),
        typeof(SummonWispOnBattleStartEffect), typeof(SurviveLethalDamageEffect), typeof(TemporaryGoldOnWinEffect), typeof(TurnTimedShieldEffect),
        typeof(WeakenEliteBossEffect), typeof(WeakenVulnerableEffect),
    }.SelectMany(t => typeof(IMysteryRelicCounter).IsAssignableFrom(t) ? new[] { new object[] { t, false }, new object[] { t, true } } : new[] { new object[] { t, false } });

    /// <summary>What an effect needs to do anything: a serialized count or amount left at 0 becomes 1, a rate 0.5, a missing
    /// prefab a blank one; set values keep their defaults.</summary>
    static BaseRelicEffect Filled(BaseRelicEffect effect)
    {
        // Walks from the effect's own type up to, but not including, RelicEffect, reading only
        // private serialized fields each type declares.
        for (var t = effect.GetType(); t != typeof(RelicEffect); t = t.BaseType)
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(f => f.IsDefined(typeof(SerializeField))))
            {
                var v = f.GetValue(effect);
                // v is 0 matches only a boxed int zero and v is 0f only a float zero, so a zero
                // bonusDamage becomes 1 and a zero rate 0.5; other types and non-zero values are
                // left alone.
                if (v is 0) f.SetValue(effect, 1);
                else if (v is 0f) f.SetValue(effect, 0.5f);
                else if (f.FieldType == typeof(GameObject) && v == null) f.SetValue(effect, Host.Prefab("RelicFX"));
            }
        if (effect is BaseDynamicEffectOnLowHealth) Set(effect, "healthThreshold", 1f); // low at any hp
        if (effect is BaseStartBattleEffect) Set(effect, "effectAnchorType", eEffectAnchorType.Head); // its icon shows at the start
        if (effect is CompoundRelicEffect compound) compound.subEffects = new List<BaseRelicEffect> { new ExtraShotRelicEffect(), Filled(new ApplyBleedOnHpDamageEffect()) };
        return effect;
    }

    [Theory]
    [MemberData(nameof(Effects))]
    public void RelicEffectGoesThroughABattleRoundAndTheWinWithoutExceptions(Type type, bool mystery)
    {
        // Each listed type is made with its parameterless constructor and then filled.
        var effect = Filled((BaseRelicEffect)Activator.CreateInstance(type));
        void Data(RelicSO r)
        {
            Set(r, "effect", effect);
            Set(r, "spawnSprite", new Sprite());
            // The relic lists every trigger, so no trigger is filtered out.
            Set(r, "triggerEvents", (RelicEffectTrigger[])Enum.GetValues(typeof(RelicEffectTrigger)));
        }
        // Id 50 either way; as a TemporaryRelicSO it can also go in the mystery reward list.
        RelicSO relic = mystery ? Item<TemporaryRelicSO>(50, eObjectRarity.Common, Data) : Item<RelicSO>(50, eObjectRarity.Common, Data);
        // The enemy has 50 hp and attacks for 3.
        var enemy = EnemyOf(50, Attack(3));
        if (type == typeof(WeakenEliteBossEffect)) Set(enemy, "_enemyKind", EnemyKind.Elite); // it acts on elites and bosses only
        int playerHp = type == typeof(SurviveLethalDamageEffect) ? 3 : 30; // the enemy's hit would be lethal
        var templates = SceneStatusTemplates();
        templates.AddRange(new[] { Buff<BuffCounter>(eBuffType.Counter, eBuffTickTiming.OnEffectActive), Debuff<Debuffdisarray>(eDebuffType.Disarray, eBuffTickTiming.OnEffectActive) });
        // The enemy's status manager gets the scene's templates plus Counter and Disarray.
        AddStatusTemplates(enemy.EnemyObj.GetComponentInChildren<EntityStatusManager>(true), templates);
        bool acquired = effect.UsageScope == RelicEffectUsageScope.AcquireOnly; // picked up, not owned from the save
        // Two attack scrolls, of 4 and 2. The relic is in the save only when it is neither
        // acquire-only nor a mystery relic; those come in below.
        Build(enemy, new[] { ScrollOf(Effect<AttackEffect>(4)), ScrollOf(Effect<AttackEffect>(2)) }, playerHp, acquired || mystery ? new RelicSO[0] : new[] { relic });
        if (mystery) // a mystery event's relic with battles left: the scene's relic manager wakes with it in the save
        {
            Gdm.RelicSOMysteryEventRewardList.Add((TemporaryRelicSO)relic);
            Gdm.stageProgressData.mysteryRelicList.Add(new TemporaryRelicSaveData(50, 2));
            // The scene's relic manager is replaced by a new part on the player, made after the
            // save entry, so it wakes with the temporary relic.
            UnityEngine.Object.Destroy(Player.RelicMgr.gameObject);
            Set(Player, "relicMgr", Set(Part<RelicManager>(Player.transform), "player", Player));
        }
        var icons = RelicSceneParts(templates);
        // The pool singleton is cleared before a new pool that maps this relic to an effect prefab
        // is made.
        SetStatic(typeof(SingletonPass<EffectPoolManager>), "instance", null);
        Make<EffectPoolManager>(m => Set(m, "relicEffectList", new List<RelicEffectEntry> { new RelicEffectEntry { relicSO = relic, effectPrefab = Host.Prefab("RelicFx") } }));
        // Acquire-only effects are acquired once the scene is in place.
        if (acquired) Player.RelicMgr.AcquireRelic(relic);

        // The battle start is done when the player can aim.
        Assert.True(Host.RunUntil(() => Player.CanAim, 300), Log());
        // Only start-of-battle effects leave a relic icon.
        Assert.Equal(effect is BaseStartBattleEffect, icons.GetComponentInChildren<RelicIconView>(true) != null);
        if (type == typeof(WeakenEliteBossEffect)) Assert.Equal(25, Enemy.CurrentHp); // its ratio of 0.5 taken from 50 hp
        // Up to five attempts: on the player's turn drag, release and touch both scrolls, then
        // deliver deck hits until the enemy turn starts.
        Assert.True(Host.RunUntil(() =>
        {
            if (Player.CanAim && Battle.TurnState == eTurnState.PlayerTurn)
            {
                DragAndRelease();
                ShotTouchesScrolls(2);
            }
            return RunDeliveringDeckHits(() => Battle.TurnState == eTurnState.EnemyTurn || Player.CanAim, 1500) && Battle.TurnState == eTurnState.EnemyTurn;
        }, 5), Log());
        Assert.True(Host.RunUntil(() => Battle.TurnState == eTurnState.PlayerTurn && Player.CanAim, 900), Log());
        // 999 damage kills the 50-hp enemy; EffectExecuted then ends the player's action so the
        // win follows.
        Player.Attack(Enemy, 999);
        Player.EffectExecuted();
        Assert.True(Host.RunUntil(() => RewardPanel.gameObject.activeSelf, 600), Log());
        var click = Get<Button>(RewardPanel, "brpClickPanel");
        Assert.True(Host.RunUntil(() => click.gameObject.activeSelf, 300), Log());
        click.onClick.Invoke();
        Host.Frames(60);
        // The scroll reward is skipped; the reward panel has no relic items, so this leads on to
        // the map.
        Get<Button>(RewardPanel, "brpDeckSkipBtn").onClick.Invoke();
        Assert.True(Host.RunUntil(() => ActiveScene == "01_Map", 300), Log());
        AssertNoExceptions();
    }

    /// <summary>What the battle scene holds for relics and statuses: the relic bar (icons linked to their effects), the icon
    /// flash, the start-of-battle icons (their pool returned), a wisp spawn point and prefab, the buff icons, and the status
    /// templates each EntityStatusManager lists.</summary>
    RelicIconPool RelicSceneParts(List<StatusBase> templates)
    {
        AddStatusTemplates(Player.StatusMgr, templates);
        BuffIconManager();

        // The relic bar's item prefab with its four named parts.
        var item = Parts(Host.Prefab("RelicItem", typeof(RectTransform), typeof(RelicItem)).GetComponent<RelicItem>(), "iconImage", "countTxt", "relicEffectAnchor", "descHandler");
        UI<RelicInventory>(i => { Set(i, "relicMgr", Player.RelicMgr); Set(i, "relicIconPrefab", item.gameObject); Set(i, "contentParent", i.transform); });
        var flash = Host.Prefab("RelicFlash", typeof(RectTransform), typeof(CanvasGroup), typeof(Image), typeof(RelicEffectIcon));
        var pool = Make<RelicEffectPool>(p => Set(p, "iconPrefab", flash));
        Set(Player.RelicMgr, "visualUtil", Make<UIRelicEffectVisualUtil>(u => Set(u, "pool", pool)));
        var icon = Parts(Host.Prefab("RelicIcon", typeof(RelicIconView)).GetComponent<RelicIconView>(), "spriteRenderer");
        Set(Player.RelicMgr, "relicIconDisplayer", Make<RelicEffectIconDisplayer>());

        // One wisp spawn point; the reward panel gets four deck items and no relic items.
        WispParts(spawnPoints: 1);
        RewardPanelParts(deckItems: 4, relicItems: 0);
        return Make<RelicIconPool>(p => Set(p, "iconPrefab", icon));
    }
}
