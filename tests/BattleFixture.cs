/*
 * Builds a battle scene for tests out of bare GameObjects, prefabs and ScriptableObjects.
 * ScrollOf, Effect and EnemyOf make the assets a test hands to Build, and Build wires a booted
 * GameDataManager holding a run, the Player and its parts, a ScrollSpawner and a BattleSystem.
 * Player and BattleSystem are created inactive and switched on only after every reference is set.
 * The optional helpers read Player, Battle or RewardPanel, so they work only after Build. The
 * input helpers then drive Host frames: DragAndRelease fires the shot, ShotTouchesScrolls collects
 * with it and RunDeliveringDeckHits lands deck projectiles on the enemy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AYellowpaper.SerializedCollections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The battle scene as it would be loaded from the map: GameDataManager (kept from boot) with a run in progress,
/// the Player with its parts, BattleSystem with its serialized parts, and one stage SO's enemy group.
/// Build() runs nothing; the first Host.Frame() is BattleSystem.Start. Reused by other battle test files.
/// </summary>
public abstract class BattleTest : GameTest
{
    /// <summary>
    /// Build assigns these; until it runs they are null, and the helpers that read them (WispParts,
    /// SpawnPoints, RewardPanelParts) throw.
    /// </summary>
    protected GameDataManager Gdm;
    protected BattleSystem Battle;
    protected Player Player;
    protected UIBattleRewardPanel RewardPanel;
    protected UIBattleResultPanel ResultPanel;
    /// <summary>
    /// Indexes the first of Battle.Enemies, so it is only usable while at least one enemy is
    /// listed; RunDeliveringDeckHits checks Count first for the same reason.
    /// </summary>
    protected Enemy Enemy => Battle.Enemies[0];

    /// <summary>A scroll SO whose level 0 runs these effects; its prefab is a Scroll with the parts it reads.</summary>
    protected static ScrollSO ScrollOf(params BaseDeckEffect[] effects) => ScrollOf<Scroll>(effects);

    /// <summary>
    /// T lets a test use a Scroll subclass; every field below is set on the T component, so a
    /// subclass that reads further parts must have them added by the test.
    /// </summary>
    protected static ScrollSO ScrollOf<T>(params BaseDeckEffect[] effects) where T : Scroll
    {
        var prefab = Host.Prefab("Scroll", typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(T));
        prefab.tag = "CollectableItem";
        var scroll = prefab.GetComponent<T>();
        Set(scroll, "spawnSpriteRenderer", prefab.GetComponent<SpriteRenderer>());
        Parts(scroll, "bgSpriteRenderer", "lineSpriteRenderer");
        Set(scroll, "collider2d", prefab.GetComponent<BoxCollider2D>());
        Set(scroll, "dissolveMat", new Material((Shader)null));
        Set(scroll, "animator", prefab.AddComponent<Animator>());
        Set(scroll, "debuffParentObj", Part<DeckDebuffManager>(prefab.transform));
        Set(scroll, "descHandler", Part<DescriptionHandler>(prefab.transform));
        // The SO lists a single LevelEffect, so level 0 is the only level this scroll has; its
        // effects are the array given to ScrollOf.
        var level = new LevelEffect();
        Set(level, "effects", effects);
        var so = ScriptableObject.CreateInstance<ScrollSO>();
        Set(so, "spawnableObject", scroll);
        Set(so, "levelEffects", new List<LevelEffect> { level });
        Set(so, "displayName", "Scroll");
        Set(so, "spawnSprite", Art(100, 100));
        return so;
    }

    /// <summary>A deck effect as its asset holds it, with this value (the serializer never leaves its EffectSet null).</summary>
    protected static T Effect<T>(int value) where T : BaseDeckEffect => (T)Effect(typeof(T), value);

    /// <summary>
    /// Activator.CreateInstance needs a public parameterless constructor on the type, and the cast
    /// throws if it is not a BaseDeckEffect. Set's result is used as the object it was given, so
    /// value and then a new EffectSet are set on the same instance; Effect&lt;T&gt;(5) yields a T
    /// with value 5.
    /// </summary>
    protected static BaseDeckEffect Effect(Type type, int value)
        => Set(Set((BaseDeckEffect)Activator.CreateInstance(type), "value", value), "effectSet", new EffectSet());

    /// <summary>An enemy SO with hp and a pattern list (e.g. Attack 3); its prefab holds the parts Enemy reads.</summary>
    protected static EnemySO EnemyOf(int hp, params Pattern[] patterns)
    {
        var prefab = Host.Prefab("Enemy", typeof(Enemy));
        var enemy = prefab.GetComponent<Enemy>();
        // The sprite, the hit collider and the pattern parent are each a separate new child of the
        // prefab root.
        var sprite = Part<SpriteRenderer>(prefab.transform);
        sprite.material = new Material((Shader)null);
        var sc = sprite.gameObject.AddComponent<EnemySpriteController>();
        var hit = Part<BoxCollider2D>(prefab.transform);
        // Only the hit child is tagged Enemy; the collider RunDeliveringDeckHits delivers contacts
        // from is the first BoxCollider2D found under the enemy, which here is this one.
        hit.gameObject.tag = "Enemy";
        Set(enemy, "animator", sprite.gameObject.AddComponent<Animator>());
        Set(enemy, "spriteController", sc);
        Set(enemy, "patternParent", Part<Transform>(prefab.transform));
        // ToList copies the patterns into a new list, so the order given to EnemyOf is the order
        // the enemy holds.
        Set(enemy, "enemyPatternList", patterns.ToList());
        EntityParts(enemy, prefab.transform);
        var so = ScriptableObject.CreateInstance<EnemySO>();
        Set(so, "_enemyObj", prefab);
        // Minimum and maximum hp are both hp, so EnemyOf(12) gives 12 at either bound.
        Set(so, "_minHp", hp);
        Set(so, "_maxHp", hp);
        Set(so, "_idleSpriteList", new List<Sprite> { new Sprite() });
        return so;
    }

    /// <summary>
    /// Attack(3) is an Attack pattern with value 3.
    /// </summary>
    protected static Pattern Attack(int value) => new Pattern { patternName = EnemyPattern.Attack, value = value };

    /// <summary>
    /// Shared by the enemy prefab and the Player: each part becomes a new child of root, and the
    /// status manager is pointed back at the entity and uses its own transform as the status
    /// parent.
    /// </summary>
    static void EntityParts(Entity entity, Transform root)
    {
        var status = Part<EntityStatusManager>(root);
        Set(status, "ownerEntity", entity);
        Set(status, "statusParent", status.transform);
        Set(entity, "statusMgr", status);
        Set(entity, "effectTrs", Part<Transform>(root));
        Set(entity, "_buffParent", Part<Transform>(root));
        Set(entity, "_descHandler", Part<DescriptionHandler>(root));
        Set(entity, "uiCanvasGroup", Part<CanvasGroup>(root));
        Set(entity, "uiEntityStatPanel", StatPanel(root));
        Set(entity, "entityMessage", Parts(Part<EntityMessagePanel>(root), "_massagePanel", "_massageBox", "_massageTMP", "_downArrowTMP"));
    }

    /// <summary>An entity's hp bar with its power and shield counters.</summary>
    static UIEntityStatPanel StatPanel(Transform parent)
        => Parts(Part<UIEntityStatPanel>(parent), "statHealthBar", "powerObj", "shieldObj", "powerTxt", "shieldTxt");

    /// <summary>A component on a new (UI-ready) child of parent; under a prefab the child is part of the prefab asset.</summary>
    protected static T Part<T>(Transform parent) where T : Component => UI<T>(parent: parent);

    /// <summary>
    /// The scene: a run on slot 0 with the character at full hp, in an Enemy node of a stage whose normal group is
    /// the given enemy. Deck: the given scrolls.
    /// </summary>
    protected void Build(EnemySO enemy, ScrollSO[] deck, int playerHp = 30, params RelicSO[] relics)
    {
        // Clearing these statics first keeps a previous test's BattleSystem or analytics manager
        // from being seen by this scene.
        SetStatic(typeof(BattleSystem), "instance", null);
        SetStatic(typeof(SingletonPass<UGSAnalyticsManager>), "instance", null);

        var weaponSO = Asset<WeaponSO>();
        var weaponData = new BaseWeaponData();
        Set(weaponData, "damage", 1);
        Set(weaponData, "maxCollisions", 3);
        Set(weaponData, "shootThreshold", 0.2f);
        Set(weaponData, "minSpeed", 5f);
        Set(weaponData, "maxSpeed", 10f);
        // Two projectile prefabs: the drag shot, with a child CollectTrigger, feeds the drag
        // effect set and the deck projectile feeds the deck effect set; EffectSetOf files each
        // under the Projectile phase.
        var projectile = Host.Prefab("Projectile", typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(DragProjectile));
        var collect = Part<CollectTrigger>(projectile.transform);
        Set(projectile.GetComponent<DragProjectile>(), "collectTrigger", collect);
        Set(projectile.GetComponent<DragProjectile>(), "collisionCol", projectile.GetComponent<BoxCollider2D>());
        var deckProjectile = Host.Prefab("DeckProjectile", typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(DeckProjectile));
        Set(weaponData, "defaultDragEffectSet", EffectSetOf(projectile));
        Set(weaponData, "defaultDeckEffectSet", EffectSetOf(deckProjectile));
        Set(weaponSO, "weaponData", weaponData);
        weaponSO.weaponBehavior = Host.Prefab("Weapon", typeof(SwordWeaponBehavior)).GetComponent<SwordWeaponBehavior>();

        var graphics = Host.Prefab("Graphics", typeof(CharacterGraphics));
        var body = Part<SpriteRenderer>(graphics.transform);
        Set(graphics.GetComponent<CharacterGraphics>(), "animator", body.gameObject.AddComponent<Animator>());
        body.gameObject.AddComponent<UnityEngine.U2D.Animation.SpriteResolver>();
        // The shadow is the same SpriteRenderer as the body, not a second renderer.
        Set(graphics.GetComponent<CharacterGraphics>(), "shadow", body);
        // The weapon and graphics prefab reach the character through the configure callback rather
        // than after CharacterOf returns.
        var character = CharacterOf(playerHp, configure: c =>
        {
            Set(c, "weaponSO", weaponSO);
            Set(c, "graphicsPrefab", graphics.GetComponent<CharacterGraphics>());
        });
        var stage = Asset<StageSO>(s =>
        {
            // One normal group holding just the given enemy, with minimum and maximum reward gold
            // both 10, so a win always pays 10 gold.
            Set(s, "_normalEnemyDataList", new List<StageEnemySO> { Asset<StageEnemySO>(g => { Set(g, "_enemyList", new List<EnemySO> { enemy }); Set(g, "_rewardMinGold", 10); Set(g, "_rewardMaxGold", 10); }) });
            // An empty weak list leaves the normal group as the only enemy group of the stage.
            Set(s, "_weaklyEnemyDataList", new List<StageEnemySO>());
            // Four background sprites, each 1920 by 1080.
            Set(s, "backgroundSpriteList", Enumerable.Range(0, 4).Select(_ => Art(1920, 1080)).ToList());
        });

        Gdm = BootedGameDataManager(stage, g =>
        {
            // The character array holds only this character.
            Set(g, "characterSOs", new[] { character });
            Set(g, "buffDatabaseSO", Asset<BuffDatabaseSO>());
        });
        var progress = new StageProgressData();
        progress.InitData();
        progress.InitFloor(0);
        // Current and maximum hp are both playerHp, so the run starts at full health; Build(enemy,
        // deck, 20) gives 20 of 20.
        progress.saveStats = new SaveStats(playerHp, playerHp);
        // The dictionary indexer adds key 0 or replaces an entry already there.
        Get<Dictionary<int, StageProgressData>>(Gdm, "_stageProgressDataList")[0] = progress;
        var slot = new SlotSaveData();
        slot.CreateInitData();
        Gdm.SlotsaveDataList[0] = slot;
        Set(Gdm, "curCharacterSO", character);
        // A new PlayerDeck each time; every array element is passed to AddDeck in order, so a
        // scroll listed twice is passed twice.
        Gdm.PlayerDeck = new PlayerDeck();
        foreach (var scroll in deck) Gdm.PlayerDeck.AddDeck(scroll);
        foreach (var relic in relics) Gdm.AddRelic(relic);
        Gdm.currentStageSO = stage;
        Gdm.currentNode = Map.NodeType.Enemy;
        Gdm.mapDataSave = new Map.Map();
        Make<UGSAnalyticsManager>();
        Make<TextEventManager>(t =>
        {
            t.gameObject.AddComponent<RectTransform>();
            t.gameObject.AddComponent<Canvas>();
            // Each of the three pop-up parents is a new child holding one inactive TextMeshProUGUI
            // child.
            foreach (var name in new[] { "_damageParent", "_shieldParent", "_healingParent" })
            {
                var parent = Part<Transform>(t.transform);
                Part<TMPro.TextMeshProUGUI>(parent).gameObject.SetActive(false);
                Set(t, name, parent);
            }
        });
        Make<EnemyActionManager>(m => Set(m, "_buffItemPrefab", BuffItemPrefab("Intent")));
        // Needs a main camera already present; Camera.main is null otherwise and this line throws.
        Camera.main.gameObject.AddComponent<CameraShake>();
        Make<UnityEngine.EventSystems.EventSystem>();

        // Player: aiming parts, collector, relics and deck effects.
        var reticle = Make<Reticle>();
        reticle.gameObject.SetActive(false);
        // The object stays inactive until the end of Build so that, under Unity's activation
        // rules, the Player components' Awake and OnEnable run only after every reference below is
        // set.
        var player = new GameObject("Player");
        player.SetActive(false);
        Player = player.AddComponent<Player>();
        var collector = player.AddComponent<ScrollCollector>();
        Set(collector, "layoutParent", Part<Transform>(player.transform));
        var orbItem = Host.Prefab("Orb", typeof(RectTransform), typeof(UIPlayerDeckItem)).GetComponent<UIPlayerDeckItem>();
        var orb = Parts(Part<OrbLayoutElement>(orbItem.transform), "orb_bg", "orb_outline", "orb_icon");
        // Only Basic rarity has a background sprite, the same rarity the scroll visual below maps.
        Set(orb, "bgSprites", new SerializedDictionary<eObjectRarity, Sprite> { [eObjectRarity.Basic] = new Sprite() });
        Set(orb, "outlineSprites", new[] { new Sprite(), new Sprite() });
        Set(orbItem, "orb", orb);
        Set(orbItem, "descHandler", Part<DescriptionHandler>(orbItem.transform));
        Set(collector, "orbPrefab", orbItem);
        Set(Player, "reticle", reticle);
        Set(Player, "globalClickHandler", Make<GlobalClickHandler>(h => { Set(h, "reticle", reticle); Set(h, "arrowPoint", h.transform); }));
        Set(Player, "launchPoint", Part<Transform>(player.transform));
        var line = Part<LineRenderer>(player.transform).gameObject.AddComponent<ExpectedPathLine>();
        // Two gradient slots are made but left null; start position and direction are both the
        // line's own transform.
        Set(line, "lrGradient", new Gradient[2]);
        Set(line, "startPos", line.transform);
        Set(line, "startDir", line.transform);
        Set(Player, "expectedPathLine", line);
        Set(Player, "relicMgr", Part<RelicManager>(player.transform));
        Set(Player, "deckEffectMgr", Part<DeckEffectManager>(player.transform));
        Set(Player, "playerStateManager", Part<PlayerStateManager>(player.transform));
        // The relic manager is pointed back at this Player.
        Set(Player.RelicMgr, "player", Player);
        EntityParts(Player, player.transform);
        Set(Player, "controlType", EntityControlType.Player);

        // The indexer writes into the dictionary the new UIScrollVisual asset already holds, so
        // visualSOs must be non-null on a fresh asset; Basic maps to a visual whose outline
        // material has a null shader.
        var visual = Asset<UIScrollVisual>(v => Get<SerializedDictionary<eObjectRarity, ScrollVisualSO>>(v, "visualSOs")[eObjectRarity.Basic] = Asset<ScrollVisualSO>(a => Set(a, "outlineMat", new Material((Shader)null))));
        var spawner = Make<ScrollSpawner>(s =>
        {
            var zone = Part<SpriteRenderer>(s.transform);
            zone.sprite = Art(1200, 600);
            var fog = Part<ParticleSystem>(s.transform);
            // The fog particle system is shared by the spawn zone and the spawner itself; the zone
            // sprite is 1200 by 600.
            Set(s, "spawnZone", Set(zone.gameObject.AddComponent<SpawnZone>(), "fog", fog));
            Set(s, "fog", fog);
            Set(s, "scrollVisual", visual);
            // An empty obstacle array, so the spawner has no obstacle SOs to spawn.
            Set(s, "obstaclesSOs", new SpawnableSO[0]);
        });

        var battle = new GameObject("BattleSystem");
        battle.SetActive(false);
        Battle = battle.AddComponent<BattleSystem>();
        // Both panels are inactive children of BattleSystem and are kept in the fields a test
        // reads.
        RewardPanel = Panel<UIBattleRewardPanel>(battle.transform);
        ResultPanel = Panel<UIBattleResultPanel>(battle.transform);
        Set(Battle, "player", Player);
        Set(Battle, "scrollSpawner", spawner);
        Set(Battle, "background", Part<SpriteRenderer>(battle.transform).gameObject.AddComponent<BackgroundScaleByScreen>());
        var zone = Part<SpriteRenderer>(battle.transform);
        // The stage zone sprite is 1600 by 900.
        zone.sprite = Art(1600, 900);
        Set(Battle, "stageZone", zone.gameObject.AddComponent<StageZone>());
        Set(Battle, "uiTurnPanel", Parts(Part<UIBattleTurnPanel>(battle.transform), "battleTurnBgImg", "battleTurnBox", "battleTurnTxt"));
        var combo = Part<ComboSystem>(battle.transform);
        var comboPanel = Part<ComboPanel>(combo.transform);
        Set(comboPanel, "comboCG", Part<CanvasGroup>(combo.transform));
        Set(comboPanel, "comboCountTxt", Part<Text>(combo.transform));
        Set(combo, "comboPanel", comboPanel);
        Set(combo, "scrollVisual", visual);
        // An empty combo dictionary maps no rarity to a combo scroll.
        Set(combo, "comboSODict", new SerializedDictionary<eObjectRarity, ScrollSO>());
        var marble = Host.Prefab("Marble", typeof(ComboFX)).GetComponent<ComboFX>();
        Set(marble, "marbleRenderer", Part<SpriteRenderer>(marble.transform));
        Set(combo, "comboMarblePrefab", marble);
        Set(Battle, "comboSystem", combo);
        Set(Battle, "mysteryBuffMgr", Part<MysteryBuffManager>(battle.transform));
        Set(Battle, "uiBattleRewardPanel", RewardPanel);
        Set(Battle, "uiBattleResultPanel", ResultPanel);
        // A single enemy parent transform.
        Set(Battle, "enemyParent", new List<Transform> { Part<Transform>(battle.transform) });
        Set(Player.DeckEffectManager, "battleSystem", Battle);
        Set(Player.DeckEffectManager, "scrollSpawner", spawner);
        // SetActive(true) runs Awake and OnEnable for the object's components at once, so the
        // Player's run before BattleSystem's.
        player.SetActive(true);
        battle.SetActive(true);
    }

    /// <summary>
    /// A sprite whose rect starts at the origin with the given size; Art(1920, 1080) is 1920 wide
    /// and 1080 high.
    /// </summary>
    protected static Sprite Art(float w, float h) => new Sprite { rect = new Rect(0, 0, w, h) };

    static SingleEffectSet EffectSetOf(GameObject projectilePrefab)
    {
        var set = new EffectSet();
        // One PhaseEffect in the Projectile phase, carrying the given prefab.
        set.phaseEffects.Add(new PhaseEffect { phase = eEffectPhase.Projectile, prefab = projectilePrefab });
        return Set(new SingleEffectSet(), "SingleEffects", set);
    }

    /// <summary>A panel the scene holds inactive until the battle's end opens it.</summary>
    protected static T Panel<T>(Transform parent) where T : Component => UI<T>(parent: parent, active: false);

    // ---- Parts of the scene a test adds when its job uses them ----

    /// <summary>A debuff template as an EntityStatusManager lists it: the status prefab with its BuffSO data.</summary>
    protected static StatusBase Debuff<T>(eDebuffType type, eBuffTickTiming tick = eBuffTickTiming.OnTurnEnd, bool displayTurns = true) where T : StatusBase
        => StatusTemplate<T>(eStatusType.DeBuff, tick, displayTurns, so => Set(so, "debuffType", type));

    /// <summary>A buff template as an EntityStatusManager lists it: the status prefab with its BuffSO data.</summary>
    protected static StatusBase Buff<T>(eBuffType type, eBuffTickTiming tick = eBuffTickTiming.OnTurnEnd, bool displayTurns = true) where T : StatusBase
        => StatusTemplate<T>(eStatusType.Buff, tick, displayTurns, so => Set(so, "buffType", type));

    static StatusBase StatusTemplate<T>(eStatusType kind, eBuffTickTiming tick, bool displayTurns, Action<BuffSO> setType) where T : StatusBase
    {
        // The BuffSO takes kind, tick timing and turn display first; setType then fills the buff
        // or debuff type field.
        var so = Asset<BuffSO>(s => { Set(s, "statusType", kind); Set(s, "tickTiming", tick); Set(s, "isDisplayTurn", displayTurns); setType(s); });
        // The prefab is named after T's type name, for example DebuffPoison.
        return Set(Host.Prefab(typeof(T).Name, typeof(T)).GetComponent<T>(), "statusSO", so);
    }

    /// <summary>The status templates each EntityStatusManager of the battle scene lists. Poison and bleeding count down
    /// only as they act.</summary>
    protected static List<StatusBase> SceneStatusTemplates() => new List<StatusBase>
    {
        Debuff<DebuffPoison>(eDebuffType.Poison, eBuffTickTiming.OnEffectActive),
        Debuff<DebuffBleeding>(eDebuffType.Bleeding, eBuffTickTiming.OnEffectActive),
        Debuff<DebuffVulnerable>(eDebuffType.Vulnerable),
        Debuff<DebuffChills>(eDebuffType.Chills),
        Debuff<DebuffSuppression>(eDebuffType.Suppression),
        Debuff<DebuffStrengthDown>(eDebuffType.StrengthDown, eBuffTickTiming.OnMyTurnEnd, displayTurns: false),
        Debuff<DebuffShieldBlock>(eDebuffType.ShieldBlock),
        Buff<BuffStrength>(eBuffType.Strength, eBuffTickTiming.OnEffectActive, displayTurns: false),
        Buff<BuffImmunity>(eBuffType.DebuffImmunity, eBuffTickTiming.OnEffectActive),
        Buff<BuffDelayAttack>(eBuffType.Storm, eBuffTickTiming.OnMyTurnEnd),
        Buff<BuffAvoidance>(eBuffType.Avoidance, eBuffTickTiming.OnEffectActive),
        Buff<BuffGuaranteedCritical>(eBuffType.GuaranteedCritical, eBuffTickTiming.OnMyTurnEnd),
    };

    /// <summary>
    /// AddRange appends to what the manager already lists, so calling this twice lists each
    /// template twice; statusDataList must be non-null.
    /// </summary>
    protected static void AddStatusTemplates(EntityStatusManager manager, IEnumerable<StatusBase> templates)
        => Get<List<StatusBase>>(manager, "statusDataList").AddRange(templates);

    /// <summary>The scene's PlayerBuffIconManager with the icon prefab it shows the player's statuses with.</summary>
    protected static void BuffIconManager() => Make<PlayerBuffIconManager>(m => Set(m, "buffItem", BuffItemPrefab("BuffIcon")));

    /// <summary>
    /// Each call makes a new prefab, so the intent item and the buff icon item are separate
    /// objects.
    /// </summary>
    static UIEntityBuffItem BuffItemPrefab(string name)
        => Parts(Host.Prefab(name, typeof(UIEntityBuffItem)).GetComponent<UIEntityBuffItem>(), "iconImg", "valueTxt");

    /// <summary>A rock obstacle prefab: an item that keeps its hits in its sprites.</summary>
    protected static RockObstruction RockPrefab()
    {
        var prefab = Host.Prefab("Rock", typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(RockObstruction));
        var rock = prefab.GetComponent<RockObstruction>();
        Set(rock, "spawnSpriteRenderer", prefab.GetComponent<SpriteRenderer>());
        // Both renderer fields hold the prefab's one SpriteRenderer.
        Set(rock, "_spriteRenderer", prefab.GetComponent<SpriteRenderer>());
        Set(rock, "collider2d", prefab.GetComponent<BoxCollider2D>());
        Set(rock, "dissolveMat", new Material((Shader)null));
        Wire(rock, 0, typeof(ParticleSystem), typeof(DeckDebuffManager), typeof(DescriptionHandler));
        // Three sprites for each hp level, from 3 hp down to 1 hp.
        foreach (var list in new[] { "_rockHp3SpriteList", "_rockHp2SpriteList", "_rockHp1SpriteList" })
            Set(rock, list, Enumerable.Range(0, 3).Select(_ => new Sprite()).ToList());
        return rock;
    }

    /// <summary>The DeckEffectManager's wisp prefab and the points it spawns wisps at.</summary>
    protected void WispParts(int spawnPoints)
    {
        var wisp = Host.Prefab("Wisp", typeof(Wisp)).GetComponent<Wisp>();
        Parts(wisp, "animator", "damage_Txt", "descHandler", "turnHealthBar");
        Set(wisp, "statPanel", StatPanel(wisp.transform));
        Set(Player.DeckEffectManager, "wispPrefab", wisp.gameObject);
        // SpawnPoints(2) gives two new child transforms of the DeckEffectManager.
        Set(Player.DeckEffectManager, "spawnPoints", SpawnPoints(spawnPoints));
    }

    /// <summary>
    /// Count 0 gives an empty array; a negative count makes Enumerable.Range throw
    /// ArgumentOutOfRangeException.
    /// </summary>
    protected Transform[] SpawnPoints(int count)
        => Enumerable.Range(0, count).Select(_ => Part<Transform>(Player.DeckEffectManager.transform)).ToArray();

    /// <summary>The reward panel a won fight opens, wired as the scene holds it, with its scroll and relic cards.</summary>
    protected void RewardPanelParts(int deckItems = 3, int relicItems = 3)
    {
        Wire(RewardPanel, 3, typeof(RewardCalculator));
        Set(RewardPanel, "brpDeckListItems", RewardItems<UIBRPDeckListItem>(deckItems));
        Set(RewardPanel, "brpRelicListItems", RewardItems<UIBRPRelicListItem>(relicItems));
        Set(RewardPanel, "scrollVisual", Visuals());
        Set(RewardPanel, "battleSystem", Battle);
        // Both get buttons are read after the Wire call above and must be set by then, or
        // .gameObject throws; each gains a CanvasGroup.
        Get<Button>(RewardPanel, "brpDeckGetBtn").gameObject.AddComponent<CanvasGroup>();
        Get<Button>(RewardPanel, "brpRelicGetBtn").gameObject.AddComponent<CanvasGroup>();
    }

    /// <summary>
    /// Each item is a new child of the reward panel; count 0 gives an empty array.
    /// </summary>
    T[] RewardItems<T>(int count) where T : Component
        => Enumerable.Range(0, count).Select(_ => Wire(Part<T>(RewardPanel.transform), 3, typeof(DescriptionHandler))).ToArray();

    /// <summary>Everything the game logged, as a failing assertion's message.</summary>
    protected static string Log() => string.Join("\n", Host.Log);

    // ---- The host's part: input and contacts as the player and the physics engine would deliver them ----

    /// <summary>A drag from the arrow point down by `distance` world units and release: the slingshot's shot.</summary>
    protected void DragAndRelease(float distance = 3f)
    {
        var cam = Camera.main;
        // The drag starts at the screen point of the world origin.
        Vector3 from = cam.WorldToScreenPoint(Vector3.zero);
        Input.mousePosition = from;
        Input.SetMouseButton(0, true);
        // Press, drag and release each get their own frame, so the game sees the button go down,
        // the pointer move and the button come up as separate frames.
        Host.Frame();
        // With distance 3 the pointer moves to the screen point of world (0, -3, 0), where it
        // stays for the release.
        Input.mousePosition = cam.WorldToScreenPoint(new Vector3(0f, -distance, 0f));
        Host.Frame();
        Input.SetMouseButton(0, false);
        Host.Frame();
    }

    /// <summary>The live shot's collect trigger touches each spawned scroll (up to count), then the shot ends.</summary>
    protected int ShotTouchesScrolls(int count)
    {
        // Single throws unless exactly one DragProjectile exists, so this must follow a shot and
        // come before that shot is gone.
        var shot = UnityEngine.Object.FindObjectsOfType<DragProjectile>().Single();
        var touched = 0;
        // The spawned list is copied before the loop, so changes to SpawnedList during collection
        // cannot break the enumeration; Take stops early when fewer are spawned, so asking for 5
        // with 3 spawned returns 3.
        foreach (var info in Battle.ScrollSpawner.SpawnedList.ToList().Take(count))
        {
            // Each contact goes to the shot's CollectTrigger child with the item's own collider.
            Send(shot.GetComponentInChildren<CollectTrigger>(), "OnTriggerEnter2D", info.CurrentItem.GetComponent<Collider2D>());
            touched++;
        }
        // The shot ends once every contact is delivered.
        shot.DestroyAfterFrame();
        return touched;
    }

    /// <summary>Each frame, every flying deck projectile reaches the enemy's body collider.</summary>
    protected bool RunDeliveringDeckHits(Func<bool> done, int maxFrames = 3000)
    {
        return Host.RunUntil(() =>
        {
            // With no enemy left nothing is delivered; otherwise every DeckProjectile present this
            // frame gets a contact from the first enemy's collider, again each frame it stays
            // alive.
            foreach (var p in UnityEngine.Object.FindObjectsOfType<DeckProjectile>())
                if (Battle.Enemies.Count > 0)
                    Send(p, "OnTriggerEnter2D", Battle.Enemies[0].GetComponentInChildren<BoxCollider2D>());
            // done is checked after the frame's contacts are delivered.
            return done();
        }, maxFrames);
    }
}
