/*
 * Runs whole battle-scene scenarios frame by frame on top of the BattleTest base. Start builds a
 * 50-hp enemy with a 3-damage attack and a two-scroll deck, then advances the host until the
 * player can aim. Each test then fires with DragAndRelease, touches scrolls with
 * ShotTouchesScrolls and lets collected scrolls strike with RunDeliveringDeckHits. It checks turn
 * state, hp, panels, scenes and saves. The tutorial and upgrade-room tests reuse the battle
 * scene's parts with the BattleSystem switched off, and they wire their managers' serialized
 * fields by name through Set and Get.
 */
using System.Collections.Generic;
using System.Linq;
using AYellowpaper.SerializedCollections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

public class BattleTests : BattleTest
{
    /// <summary>
    /// Shared setup for most tests. The 300-frame bound makes a battle that never reaches aiming
    /// fail the assert instead of running forever.
    /// </summary>
    void Start()
    {
        // The scroll values 4 and 2 are what the first test subtracts from the enemy's 50 hp.
        // Attack(3) is what later takes the player from 30 to 27.
        Build(EnemyOf(50, Attack(3)), new[] { ScrollOf(Effect<AttackEffect>(4)), ScrollOf(Effect<AttackEffect>(2)) });
        Assert.True(Host.RunUntil(() => Player.CanAim, 300));
    }

    [Fact]
    public void ShotCollectsTheDeckWhichHurtsTheEnemyThenTheEnemyPatternHurtsThePlayer()
    {
        Start();
        Assert.Equal(eTurnState.PlayerTurn, Battle.TurnState);
        Assert.Equal(50, Enemy.MaxHp);
        Assert.Equal(2, Battle.ScrollSpawner.SpawnedList.Count);
        Assert.Single(Enemy.ActionIconList);

        // Firing uses up the aim, so CanAim stays false until a later player turn.
        DragAndRelease();
        Assert.False(Player.CanAim);
        // ShotTouchesScrolls returns how many scrolls the shot touched, and both spawned scrolls
        // must be hit.
        Assert.Equal(2, ShotTouchesScrolls(2));
        // Collected scrolls hurt the enemy only once their hits are delivered, so the run goes on
        // until the turn passes to the enemy. Log() becomes the failure message.
        Assert.True(RunDeliveringDeckHits(() => Battle.TurnState == eTurnState.EnemyTurn), Log());
        Assert.Equal(2, Player.ScrollCollector.TotalCollectCount);
        // 50 - 4 - 2 = 44, so each collected AttackEffect landed once at its own value.
        Assert.Equal(50 - 4 - 2, Enemy.CurrentHp);
        // The enemy has not acted yet, so the player is still at 30.
        Assert.Equal(30, Player.CurrentHp);

        // The enemy's single action (the one icon checked above) is the 3-damage attack, so 30 - 3
        // = 27.
        Assert.True(Host.RunUntil(() => Player.CurrentHp < 30, 600));
        Assert.Equal(27, Player.CurrentHp);
        // After the enemy acts, control must come back to a new player turn that can aim again,
        // which shows the round loops.
        Assert.True(Host.RunUntil(() => Battle.TurnState == eTurnState.PlayerTurn && Player.CanAim, 600));
        AssertNoExceptions();
    }

    /// <summary>
    /// Damage goes to the shield first, and only the remainder reaches hp. With shield 5 and damage
    /// 8, the shield absorbs 5 and hp loses 3. With damage 3, hp loses nothing and 2 shield is
    /// left.
    /// </summary>
    [Theory]
    [InlineData(5, 8, 3, 0)]   // shield absorbs 5, 3 reaches hp
    [InlineData(5, 3, 0, 2)]   // shield takes it all
    [InlineData(0, 0, 1, 0)]   // a hit is at least 1
    public void TakeDamageGoesThroughShieldFirst(int shield, int damage, int hpLoss, int shieldLeft)
    {
        Start();
        Enemy.AddShield(shield);
        // TakeDamage returns the hp actually lost, not the damage dealt.
        Assert.Equal(hpLoss, Enemy.TakeDamage(damage, Player));
        Assert.Equal(50 - hpLoss, Enemy.CurrentHp);
        Assert.Equal(shieldLeft, Enemy.ShieldPoint);
    }

    /// <summary>
    /// Each space-separated group lists who dies before one check: E is the enemy and P is the
    /// player.
    /// </summary>
    [Theory]
    [InlineData("E", eTurnState.Won)]
    [InlineData("P", eTurnState.Lost)]
    [InlineData("PE", eTurnState.Lost)]  // a wipe on one check is a loss
    [InlineData("E P", eTurnState.Won)] // once won, a later death changes nothing
    public void DeathsEndTheBattleInTheRewardOrResultFlow(string deaths, eTurnState end)
    {
        Start();
        foreach (var check in deaths.Split(' ')) // the deaths before each check
        {
            // 999 is far above either side's hp (50 and 30), so each attack kills outright.
            foreach (var who in check)
                if (who == 'E') Player.Attack(Enemy, 999); else Enemy.Attack(Player, 999);
            // Deaths are judged here, after an effect runs. Everything in one group is judged
            // together, so both sides dead on one check counts as a loss.
            Player.EffectExecuted();
        }
        Assert.Equal(end, Battle.TurnState);
        // A win must show the reward panel and a loss the result panel, and the other panel must
        // stay hidden.
        var panel = end == eTurnState.Won ? RewardPanel.gameObject : ResultPanel.gameObject;
        Assert.True(Host.RunUntil(() => panel.activeSelf, 300));
        Assert.False((end == eTurnState.Won ? ResultPanel.gameObject : RewardPanel.gameObject).activeSelf);
        // Winning pays the reward panel's gold value into the stage progress.
        if (end == eTurnState.Won)
            Assert.Equal(RewardPanel.brpGoldVal, Gdm.stageProgressData.gold);
    }

    [Fact]
    public void TutorialRunsItsPhasesToTheClearAndSavesIt()
    {
        // The tutorial scene: the battle scene's parts with the BattleSystem switched off, run by TutorialManager.
        Build(EnemyOf(20, Attack(3)), new ScrollSO[0], playerHp: 72);
        // With BattleSystem disabled, TutorialManager drives the turns over the same scene parts.
        Battle.enabled = false;
        var guide = Panel<TutorialGuidePanel>(Battle.transform);
        // Parts fills each named serialized field of the guide panel, so it has a video player,
        // texts, buttons and a clear panel to drive.
        Parts(guide, "videoPlayer", "messageTMP", "confrimBtn", "canvasGroup", "tutorialClearPanel", "prevBtn", "nextBtn");
        var drag = Panel<DragAnimation>(Battle.transform);
        Parts(drag, "trail").gameObject.AddComponent<Animator>();
        // PlatformType is a non-public nested enum. The trail-offset dictionary is therefore built
        // by reflection and keyed by the enum's value 0, which points at the drag object's own
        // transform.
        var platform = typeof(DragAnimation).GetNestedType("PlatformType", System.Reflection.BindingFlags.NonPublic);
        var offsets = (System.Collections.IDictionary)System.Activator.CreateInstance(typeof(SerializedDictionary<,>).MakeGenericType(platform, typeof(Transform)));
        offsets[System.Enum.ToObject(platform, 0)] = drag.transform;
        Set(drag, "trailOffset", offsets);
        var confirm = Make<Button>();
        // The message confirm button starts hidden. The loop clicks it whenever the tutorial shows
        // it and counts each click as a message.
        confirm.gameObject.SetActive(false);
        // The loop reads this object's active state to tell the phases apart: while it is on, the
        // shot collects scrolls instead of hitting the enemy.
        var zoneObj = new GameObject("SpawnZoneUI");
        var fog = Make<FogEntrance>(f => Set(f, "hitFX", Host.Prefab("HitFX")));
        var tutorial = Make<TutorialManager>(t =>
        {
            // The tutorial takes the same scene objects the battle system already holds, read from
            // its fields by name.
            foreach (var name in new[] { "background", "stageZone", "scrollSpawner", "player", "uiTurnPanel", "enemyParent" })
                Set(t, name, Get<object>(Battle, name));
            Set(t, "battleSystem", Battle);
            // The tutorial fights the current stage's first normal enemy.
            Set(t, "stageEnemySO", Get<List<StageEnemySO>>(Gdm.currentStageSO, "_normalEnemyDataList")[0]);
            Set(t, "characterSO", Gdm.CurrentCharacterSO);
            Set(t, "weaponSO", Gdm.CurrentCharacterSO.WeaponSO);
            // A single 30-damage attack scroll is the only spawnable, mapped to 1.
            Set(t, "spawnableSOs", new SerializedDictionary<SpawnableSO, int> { [ScrollOf(Effect<AttackEffect>(30))] = 1 });
            Set(t, "activeForSpawnZone", new[] { zoneObj });
            Set(t, "guidePanel", guide);
            Set(t, "tutorialVideos", new[] { new VideoClip { length = 1 }, new VideoClip { length = 1 } });
            Set(t, "msgConfirmBtn", confirm);
            Set(t, "skipBtn", Make<Button>());
            Set(t, "dragAnimation", drag);
        });

        int messages = 0, guides = 0, hpAfterPhase2 = 0;
        // The loop runs for at most 6000 frames and ends as soon as the tutorial clears and loads
        // the map scene.
        for (int i = 0; i < 6000 && ActiveScene != "01_Map"; i++)
        {
            Host.Frame();
            if (confirm.gameObject.activeSelf) { messages++; confirm.onClick.Invoke(); }
            // Every deck projectile in flight has its trigger handler called with the tutorial
            // enemy's box collider, so each deck hit lands on that enemy.
            foreach (var p in Object.FindObjectsOfType<DeckProjectile>())
                Send(p, "OnTriggerEnter2D", Get<Enemy>(tutorial, "enemy").GetComponentInChildren<BoxCollider2D>());
            var guideOk = Get<Button>(guide, "confrimBtn");
            // The guide's confirm is clicked only once its canvas group has fully faded in (alpha
            // 1).
            if (guideOk.gameObject.activeInHierarchy && Get<CanvasGroup>(guide, "canvasGroup").alpha >= 1f) { guides++; guideOk.onClick.Invoke(); }
            // Aiming is possible only on a player turn. Otherwise the loop just advances frames.
            if (!Player.CanAim) continue;
            DragAndRelease();
            // In the scroll phase, the player's hp is recorded and the shot touches up to nine
            // scrolls.
            if (zoneObj.activeSelf)
            {
                hpAfterPhase2 = Player.CurrentHp;
                ShotTouchesScrolls(9);
                continue;
            }
            // Outside the scroll phase, the single live shot first leaves the fog. After one frame
            // it strikes the enemy.
            var shot = Object.FindObjectsOfType<DragProjectile>().Single();
            Send(fog, "OnTriggerExit2D", shot.GetComponent<Collider2D>());
            Host.Frame();
            Send(shot, "OnTriggerEnter2D", Get<Enemy>(tutorial, "enemy").GetComponentInChildren<BoxCollider2D>());
        }
        Assert.Equal("01_Map", ActiveScene);
        // 72 - 69 = 3, one strike of the enemy's Attack(3), by the time the scroll phase aims.
        Assert.Equal(69, hpAfterPhase2);
        Assert.True(Get<Enemy>(tutorial, "enemy").IsDead);
        Assert.Equal(6 + 4 + 2, messages);
        Assert.Equal(2, guides);
        // Clearing the tutorial is stored in the slot save data.
        Assert.True(Gdm.slotsaveData.isClearTutorial);
        AssertNoExceptions();
    }

    [Fact]
    public void UpgradeRoomShotEarnsAnUpgradeWhichIsPickedSavedAndLeadsToTheMap()
    {
        // The upgrade room: the battle scene's parts with the BattleSystem switched off, run by UpgradeSystem.
        var upgradeable = ScrollOf(Effect<AttackEffect>(1));
        // A second level is added to the first scroll only, so it is the one scroll with an
        // upgrade to offer.
        Get<List<LevelEffect>>(upgradeable, "levelEffects").Add(Set(new LevelEffect(), "effects", new BaseDeckEffect[] { Effect<AttackEffect>(2) }));
        Build(EnemyOf(10), new[] { upgradeable, ScrollOf(Effect<AttackEffect>(1)) });
        Battle.enabled = false;
        // Both deck panels share the spawner's scroll visual.
        var visual = Get<UIScrollVisual>(Battle.ScrollSpawner, "scrollVisual");
        var slot = Host.Prefab("Slot", typeof(RectTransform), typeof(UIDeckItemSlot)).GetComponent<UIDeckItemSlot>();
        Parts(slot, "bgImg", "iconImge", "lineImg", "upgradeBgImg", "nameText", "toggle", "panelRect", "canvasGroup", "rectTransform", "descHandler", "selectedOutlineImage", "upgradeParticle", "upgradeGlowParticle");
        Set(slot, "descText", Part<TMPro.TextMeshProUGUI>(slot.transform));
        // The pick panel starts hidden. Its opening is the sign that an upgrade was earned.
        var pick = Make<UIDeckListPanel>(d => { Parts(d, "container", "panelRoot", "confirmBtn", "confirmBtnTxt", "cancelBtn"); Set(d, "scrollVisual", visual); Set(d, "itemSlotPrefab", slot); Get<GameObject>(d, "panelRoot").SetActive(false); });
        var result = Make<UIResultDeckListPanel>(r =>
        {
            Parts(r, "container", "panelRoot", "upgradeScrollPanel", "upgradeRoot", "resultInfoTxt", "leaveBtn", "resultCanvasGroup");
            Get<CanvasGroup>(r, "resultCanvasGroup").interactable = false; // shown by the result's end
            Set(r, "scrollVisual", visual);
            Set(r, "itemSlotPrefab", slot);
        });
        var room = Make<UpgradeSystem>(u =>
        {
            foreach (var name in new[] { "background", "stageZone", "scrollSpawner", "player", "uiTurnPanel" })
                Set(u, name, Get<object>(Battle, name));
            // The room spawns four 1-point shield scrolls, and the shot below touches all four.
            Set(u, "spawnableSO", ScrollOf(Effect<ShieldEffect>(1)));
            Set(u, "spawnCount", 4);
            Set(u, "upgradeCountPanel", Parts(Part<UpgradeCountPanel>(u.transform), "upgradeCountText", "upagradeCountImg"));
            Set(u, "uiDeckListPanel", pick);
            Set(u, "uiResultDeckListPanel", result);
        });

        Assert.True(Host.RunUntil(() => Player.CanAim, 300));
        SaveService.IsReadySteamCloud(); // the storage boot picked: no Steam here
        DragAndRelease();
        Assert.Equal(4, ShotTouchesScrolls(4));
        var panelRoot = Get<GameObject>(pick, "panelRoot");
        Assert.True(Host.RunUntil(() => panelRoot.activeSelf, 900), Log());
        // One earned upgrade shows as " x 1".
        Assert.Equal(" x 1", Get<Text>(Get<UpgradeCountPanel>(room, "upgradeCountPanel"), "upgradeCountText").text);
        var slots = Get<Transform>(pick, "container").GetComponentsInChildren<UIDeckItemSlot>();
        var deck = Gdm.PlayerDeck.DeckList[0];
        Assert.Same(deck, slots.Single().GetDeckData()); // only the scroll with a next level is offered
        // Selecting the slot's toggle and then confirming applies the upgrade to that deck card.
        slots[0].Toggle.isOn = true;
        Get<Button>(pick, "confirmBtn").onClick.Invoke();

        // After confirming, the chosen card is at upgrade level 1.
        Assert.Equal(1, deck.UpgradeLevel);
        StageProgressData saved = null;
        // Load answers through a callback. The two frames let it run before saved is read.
        SaveService.Load<StageProgressData>($"{Gdm.GetSaveKey(SaveKey.Progress)}{Gdm.GameSlot}", (ok, data) => saved = data);
        Host.Frames(2);
        // The saved deck entry is matched by instance id, so this checks the exact card that was
        // upgraded.
        Assert.Equal(1, saved.playerDecks.Single(d => d.instanceId == deck.InstanceId).upgradeLevel);
        // The upgrade is also counted in the saved quest data.
        Assert.Equal(1, saved.expQuestData.upgradeCount);

        var leave = Get<Button>(result, "leaveBtn");
        // Leave is pressed only once the result panel has become interactable.
        Assert.True(Host.RunUntil(() => Get<CanvasGroup>(result, "resultCanvasGroup").interactable, 300));
        leave.onClick.Invoke();
        // Leaving the room loads the map scene.
        Assert.True(Host.RunUntil(() => ActiveScene == "01_Map", 300));
        AssertNoExceptions();
    }
}
