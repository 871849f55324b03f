/*
 * Exercises each deck effect inside a real battle round. A scroll carrying the effect is built,
 * the shot collects it, and the round must reach the enemy turn and come back with no exceptions
 * logged. Effects lists the types the theory runs over. EffectParts fills the battle scene with
 * what the effects reach for. Collect makes the single live shot touch chosen scrolls by effect
 * type, in a given order. The remaining facts follow one rule each: collecting in an explosion's
 * radius, spawned scrolls not rejoining the waiting list, obstacles with no place, and the
 * rest-site heal cut.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Each deck (scroll) effect, carried by a scroll the shot collects, used in a real battle round.</summary>
public class DeckEffectTests : BattleTest
{
    // Covered in EffectTests: AttackEffect, ShieldEffect, DelayedAttackEffect, StrengthDownOnTurnEndEffect. BuffEffect is abstract.
    public static TheoryData<Type> Effects => new TheoryData<Type>(new[]
    {
        typeof(AccelerationBounceEffect), typeof(AllEnemyAttackEffect), typeof(ApplyFirstEffect), typeof(ApplyNextAttackPiercingEffect),
        typeof(AttackIfNoScrolls), typeof(AttackPerScrollCountEffect), typeof(BasicComboEffect), typeof(CommonComboEffect),
        typeof(ConsumeEffect), typeof(CursesComboEffect), typeof(DecayingAttackEffect), typeof(DecayingShieldEffect),
        typeof(DecreaseCollisionCountEffect), typeof(DoubleCurrentShieldEffect), typeof(DoubleEnemyPoisonEffect), typeof(EmptyEffect),
        typeof(ExclusiveAttackEffect), typeof(ExplosionEffect), typeof(ExtendShieldBuffEffect), typeof(ExtinctionBarriarEffect),
        typeof(ExtinctionScrollEffect), typeof(ForceCriticalEffect), typeof(GetGoldEffect), typeof(GuaranteedCriticalBuffEffect),
        typeof(HealEffect), typeof(HealPercentageEffect), typeof(ImmortalShieldEffect), typeof(MultiAttackEffect),
        typeof(NextTurnShieldEffect), typeof(OffensiveGuardEffect), typeof(OnHitPowerDrainEffect), typeof(PiercingAttackEffect),
        typeof(PowerBurstAttackEffect), typeof(RandomAttackEffect), typeof(RareComboEffect), typeof(RemoveFromDeckEffect),
        typeof(RemoveShieldEffect), typeof(RemoveShieldSelfEffect), typeof(ScrollAmplifyEffect), typeof(ShieldDamageBurstEffect),
        typeof(ShieldPerScrollCountEffect), typeof(SpawnAttackScrollEffect), typeof(SpawnCopyOfOwnedScrollEffect), typeof(SpawnObstacleEffect),
        typeof(SpawnRandomScrollEffect), typeof(SpawnScrollEffect), typeof(SpawnShieldScrollEffect), typeof(SplitProjectileEffect),
        typeof(StackingDamageEffect), typeof(StrengthToShieldEffect), typeof(SummonEffect), typeof(UncommonComboEffect),
        typeof(UpgradeEffect), typeof(WispEnhanceEffect),
    });

    [Theory]
    [MemberData(nameof(Effects))]
    public void ScrollEffectCollectedAndUsedInARoundReachesTheEnemyTurn(Type type)
    {
        var effect = Effect(type, 2);
        // MultiAttackEffect also has its attackCount set to 2.
        if (effect is MultiAttackEffect) Set(effect, "attackCount", 2);
        var enemy = EnemyOf(40, Attack(3));
        // The enemy gets the same buff and debuff templates as the player, so effects that put
        // statuses on it find them.
        AddStatusTemplates(enemy.EnemyObj.GetComponentInChildren<EntityStatusManager>(true), StatusTemplates());
        var scroll = ScrollOf(effect);
        var amplifier = Part<ScrollRangeAmplifier>(scroll.GetObject.transform); // the scroll prefab's range part (amplify scrolls)
        // The amplifier gets a circle collider and a detector child, and the scroll object is
        // pointed at it.
        Set(amplifier, "rangeCollider", amplifier.gameObject.AddComponent<CircleCollider2D>());
        Set(amplifier, "detectorObejct", Part<Transform>(amplifier.transform).gameObject);
        Set(scroll.GetObject, "rangeAmplifier", amplifier);
        Build(enemy, new[] { scroll, Typed(eDeckType.Shield, typeof(ShieldEffect)) }); // the second stays on the board
        EffectParts();
        int used = 0;
        // Counts each deck use, so the test can check that exactly one scroll was used.
        Player.OnUseDeck += () => used++;
        Assert.True(Host.RunUntil(() => Player.CanAim, 600), Log());
        DragAndRelease();
        Collect(type);
        // Some effects can kill the 40-hp enemy, so Won also ends the wait.
        Assert.True(RunDeliveringDeckHits(() => Battle.TurnState is eTurnState.EnemyTurn or eTurnState.Won), Log());
        // One scroll was collected and used, so the shield scroll on the board was not touched.
        Assert.Equal((1, 1), (Player.ScrollCollector.TotalCollectCount, used));
        // Within 1200 frames, the round must come back to aiming or end the battle.
        Assert.True(Host.RunUntil(() => Player.CanAim || Battle.TurnState is eTurnState.Won or eTurnState.Lost, 1200), Log());
        AssertNoExceptions();
    }

    [Fact]
    public void ExplosionScrollHitByTheShotCollectsTheScrollsInItsRadius()
    {
        var explosion = ScrollOf<Scroll_Explosion>(Effect<ExplosionEffect>(2));
        var range = Wire(Part<NearbyScrollDetector>(explosion.GetObject.transform)); // the prefab's range detector, off
        // The detector gets a CollectTrigger and starts switched off.
        range.gameObject.AddComponent<CollectTrigger>();
        range.gameObject.SetActive(false);
        ((Scroll_Explosion)explosion.GetObject).rangeDetector = range.gameObject;
        Build(EnemyOf(40, Attack(3)), new[] { explosion, Typed(eDeckType.Shield, typeof(ShieldEffect)) });
        Assert.True(Host.RunUntil(() => Player.CanAim, 600), Log());
        DragAndRelease();
        var shot = UnityEngine.Object.FindObjectsOfType<DragProjectile>().Single();
        var items = Battle.ScrollSpawner.SpawnedList.Select(i => i.CurrentItem).ToList();
        var hit = items.Single(i => i is Scroll_Explosion);
        var near = items.Single(i => i != hit);
        near.transform.position = hit.transform.position + Vector3.right; // inside the radius of 2
        // The shot's trigger touching the explosion scroll collects it.
        Send(shot.GetComponentInChildren<CollectTrigger>(), "OnTriggerEnter2D", hit.GetComponent<Collider2D>());
        var detector = hit.GetComponentInChildren<NearbyScrollDetector>(true);
        if (detector.gameObject.activeInHierarchy) // the physics engine reports the scroll inside the switched-on circle
            Send(detector.GetComponent<CollectTrigger>(), "OnTriggerEnter2D", near.GetComponent<Collider2D>());
        shot.DestroyAfterFrame();
        // Two scrolls are collected: the explosion scroll and the one within its radius.
        Assert.Equal(2, Player.ScrollCollector.TotalCollectCount);
        Assert.True(RunDeliveringDeckHits(() => Battle.TurnState is eTurnState.EnemyTurn), Log());
        AssertNoExceptions();
    }

    /// <summary>A scroll an effect spawns is no deck card: removed from the board it leaves the battle, while a removed deck card waits to respawn.</summary>
    [Fact]
    public void ScrollSpawnedByAnEffectAndRemovedFromTheBoardDoesNotJoinTheWaitingList()
    {
        var spawn = ScrollOf(Effect<SpawnRandomScrollEffect>(1));
        // With removeAll set, the value-0 effect removes every scroll on the board.
        var removeAll = ScrollOf(Set(Effect<ExtinctionScrollEffect>(0), "removeAll", true));
        Build(EnemyOf(40, Attack(3)), new[] { spawn, removeAll, Typed(eDeckType.Shield, typeof(ShieldEffect)) });
        EffectParts();
        Assert.True(Host.RunUntil(() => Player.CanAim, 600), Log());
        // The shield card left on the board is remembered, so it can be found in the waiting list
        // later.
        var onBoard = Battle.ScrollSpawner.SpawnedList.Single(i => EffectOf(i) is ShieldEffect);
        DragAndRelease();
        Collect(typeof(SpawnRandomScrollEffect), typeof(ExtinctionScrollEffect)); // the new scroll is spawned, then every scroll on the board is removed
        Assert.True(RunDeliveringDeckHits(() => Battle.TurnState is eTurnState.EnemyTurn), Log());
        // The board is empty after removal, and the removed deck card waits to respawn.
        Assert.Empty(Battle.ScrollSpawner.SpawnedList);
        Assert.Contains(onBoard, Battle.ScrollSpawner.WaitingSpawnList);
        Assert.Equal(3, Battle.ScrollSpawner.WaitingSpawnList.Count); // the deck's three cards, not the spawned one
        AssertNoExceptions();
    }

    /// <summary>An obstacle that finds no place is destroyed and not kept, so removing every scroll and obstacle afterwards does not reach it.</summary>
    [Fact]
    public void ObstacleWithNoPlaceLeftIsNotKeptForALaterRemoval()
    {
        var obstacle = ScrollOf(Effect<SpawnObstacleEffect>(1));
        var removeAll = ScrollOf(Set(Effect<ExtinctionScrollEffect>(0), "removeAll", true));
        Build(EnemyOf(40, Attack(3)), new[] { obstacle, removeAll });
        EffectParts();
        Assert.True(Host.RunUntil(() => Player.CanAim, 600), Log());
        Set(Battle.ScrollSpawner, "maxAttempts", 0); // the board has no free spot left
        // The spawner's private obstacle list, read by reflection.
        var obstacles = Get<List<SpawnableItem>>(Battle.ScrollSpawner, "spawnedObstacles");
        var tracked = new List<int>(); // obstacles the spawner keeps, after each scroll's use
        // Each use records the kept obstacles plus the spawner's SpawnedEnemyObs count.
        Player.OnUseDeck += () => tracked.Add(obstacles.Count + Battle.ScrollSpawner.SpawnedEnemyObs.Count);
        DragAndRelease();
        Collect(typeof(SpawnObstacleEffect), typeof(ExtinctionScrollEffect));
        Assert.True(RunDeliveringDeckHits(() => Battle.TurnState is eTurnState.EnemyTurn), Log());
        // Both entries are 0: the obstacle found no place and was not kept, so the later removal
        // had nothing of it to reach.
        Assert.Equal(new[] { 0, 0 }, tracked);
        AssertNoExceptions();
    }

    /// <summary>At abyss 9 the rest-site cut (-3 points) applies to each use alone: the same heal scroll heals 17% on each turn.</summary>
    [Fact]
    public void HealPercentageScrollAtTheRestSiteCutHealsTheSameOnEachUse()
    {
        // A 20% heal scroll, with the player at 100 hp.
        Build(EnemyOf(40, Attack(3)), new[] { ScrollOf(Effect<HealPercentageEffect>(20)) }, playerHp: 100);
        Gdm.AbyssLevelManager.SetAbyssLevel(9);
        Assert.True(Host.RunUntil(() => Player.CanAim, 600), Log());
        // Drops the player from 100 to 40 hp, which leaves room for both heals.
        Enemy.Attack(Player, 60);
        var healed = new List<int>();
        var before = 0;
        // Each use records the hp gained since the turn began.
        Player.OnUseDeck += () => healed.Add(Player.CurrentHp - before);
        for (int turn = 0; turn < 2; turn++) // the deck's one scroll, collected on two turns
        {
            before = Player.CurrentHp;
            DragAndRelease();
            Assert.Equal(1, ShotTouchesScrolls(1));
            Assert.True(RunDeliveringDeckHits(() => Battle.TurnState is eTurnState.EnemyTurn), Log());
            Assert.True(Host.RunUntil(() => Player.CanAim, 1200), Log());
        }
        // 20 - 3 = 17 points on both uses, so the cut is not applied twice.
        Assert.Equal(new[] { 17, 17 }, healed);
        AssertNoExceptions();
    }

    /// <summary>The live shot collects the spawned scroll of each effect type, in this order, then ends.</summary>
    void Collect(params Type[] effects)
    {
        var shot = UnityEngine.Object.FindObjectsOfType<DragProjectile>().Single();
        // Each board scroll is found by the type of its level-0 first effect. Single throws if no
        // scroll or two scrolls on the board share that type.
        foreach (var type in effects)
            Send(shot.GetComponentInChildren<CollectTrigger>(), "OnTriggerEnter2D", Battle.ScrollSpawner.SpawnedList.Single(i => EffectOf(i).GetType() == type).CurrentItem.GetComponent<Collider2D>());
        // Ends the shot after these touches, so the round can go on to deliver the hits.
        shot.DestroyAfterFrame();
    }

    /// <summary>
    /// Reads the first level-0 effect of the scroll SO behind a spawn entry.
    /// </summary>
    static BaseDeckEffect EffectOf(SpawnObjectInfo info) => ((ScrollSO)info.DeckData.SO).GetEffectsByLevel(0)[0];

    /// <summary>What the battle scene holds for the effects: status templates, buff icons, the scroll pool, an obstacle, wisps and split shots.</summary>
    void EffectParts()
    {
        // The base scroll pool is one attack scroll and one shield scroll.
        Set(Gdm, "baseScrollSOList", new List<ScrollSO> { Typed(eDeckType.Attack, typeof(AttackEffect)), Typed(eDeckType.Shield, typeof(ShieldEffect)) });
        // A single obstacle kind, using the rock prefab and a 100x100 sprite.
        Set(Battle.ScrollSpawner, "obstaclesSOs", new[] { Asset<SpawnableSO>(so => { Set(so, "spawnableObject", RockPrefab()); Set(so, "spawnSprite", Art(100, 100)); }) });
        AddStatusTemplates(Player.StatusMgr, StatusTemplates());
        BuffIconManager();

        var deckFx = Player.DeckEffectManager;
        // Three wisp spawn points and three enemy spawn points.
        WispParts(spawnPoints: 3);
        Set(deckFx, "spawnEnemyPoints", SpawnPoints(3));
        // The split projectile prefab uses its one circle collider for both collisionCol and
        // circleCollider.
        var split = Host.Prefab("Split", typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(SplitProjectile)).GetComponent<SplitProjectile>();
        Set(split, "collectTrigger", Part<CollectTrigger>(split.transform));
        Set(split, "collisionCol", split.GetComponent<CircleCollider2D>());
        Set(split, "circleCollider", split.GetComponent<CircleCollider2D>());
        Set(deckFx, "splitProjectilePrefab", split);
    }

    /// <summary>
    /// Builds a scroll with the effect at value 2 and the given deck type. Set returns the SO, so
    /// the call chains.
    /// </summary>
    static ScrollSO Typed(eDeckType deckType, Type effect) => Set(ScrollOf(Effect(effect, 2)), "deckType", deckType);

    /// <summary>
    /// Six status templates, four buffs and two debuffs, each tied to its enum value.
    /// </summary>
    static List<StatusBase> StatusTemplates() => new List<StatusBase>
    {
        Buff<BuffNextTurnShield>(eBuffType.NextTurnShield),
        Buff<BuffPierce>(eBuffType.Pierce),
        Buff<BuffGuaranteedCritical>(eBuffType.GuaranteedCritical),
        Buff<BuffExtendShield>(eBuffType.ExtendShield),
        Debuff<DebuffSuppression>(eDebuffType.Suppression),
        Debuff<DebuffFainting>(eDebuffType.Fainting),
    };
}
