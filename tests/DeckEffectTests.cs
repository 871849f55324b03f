using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>Job 8: each deck (scroll) effect, carried by a scroll the shot collects, used in a real battle round.</summary>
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
        var effect = Fx(type);
        if (effect is MultiAttackEffect) Set(effect, "attackCount", 2);
        var enemy = EnemyOf(40, Attack(3));
        Statuses(enemy.EnemyObj.GetComponentInChildren<EntityStatusManager>(true));
        var scroll = ScrollOf(effect);
        var amplifier = Part<ScrollRangeAmplifier>(scroll.GetObject.transform); // the scroll prefab's range part (amplify scrolls)
        Set(amplifier, "rangeCollider", amplifier.gameObject.AddComponent<CircleCollider2D>());
        Set(amplifier, "detectorObejct", Part<Transform>(amplifier.transform).gameObject);
        Set(scroll.GetObject, "rangeAmplifier", amplifier);
        Build(enemy, new[] { scroll, Typed(eDeckType.Shield, typeof(ShieldEffect)) }); // the second stays on the board
        EffectParts();
        int used = 0;
        Player.OnUseDeck += () => used++;
        Assert.True(Host.RunUntil(() => Player.CanAim, 600), string.Join("\n", Host.Log));
        DragAndRelease();
        var shot = UnityEngine.Object.FindObjectsOfType<DragProjectile>().Single();
        var item = Battle.ScrollSpawner.SpawnedList.Single(i => ((ScrollSO)i.DeckData.SO).GetEffectsByLevel(0)[0].GetType() == type).CurrentItem;
        Send(shot.GetComponentInChildren<CollectTrigger>(), "OnTriggerEnter2D", item.GetComponent<Collider2D>());
        shot.DestroyAfterFrame();
        Assert.True(RunDeliveringDeckHits(() => Battle.TurnState is eTurnState.EnemyTurn or eTurnState.Won), string.Join("\n", Host.Log));
        Assert.Equal((1, 1), (Player.ScrollCollector.TotalCollectCount, used));
        Assert.True(Host.RunUntil(() => Player.CanAim || Battle.TurnState is eTurnState.Won or eTurnState.Lost, 1200), string.Join("\n", Host.Log));
        AssertNoExceptions();
    }

    /// <summary>A deck effect as its asset holds it (the serializer never leaves the EffectSet null), value 2.</summary>
    static BaseDeckEffect Fx(Type type) => Set(Set((BaseDeckEffect)Activator.CreateInstance(type), "value", 2), "effectSet", new EffectSet());

    /// <summary>What the battle scene holds for the effects: status templates, buff icons, the scroll pool, an obstacle, wisps and split shots.</summary>
    void EffectParts()
    {
        Set(Gdm, "baseScrollSOList", new List<ScrollSO> { Typed(eDeckType.Attack, typeof(AttackEffect)), Typed(eDeckType.Shield, typeof(ShieldEffect)) });
        var rock = Host.Prefab("Rock", typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(RockObstruction)).GetComponent<RockObstruction>();
        Set(rock, "spawnSpriteRenderer", rock.GetComponent<SpriteRenderer>());
        Set(rock, "_spriteRenderer", rock.GetComponent<SpriteRenderer>());
        Set(rock, "collider2d", rock.GetComponent<BoxCollider2D>());
        Set(rock, "reflectiveCollider", Part<BoxCollider2D>(rock.transform));
        Set(rock, "_rockHp3SpriteList", Enumerable.Range(0, 3).Select(_ => new Sprite()).ToList());
        Set(rock, "_rockTrailEff", Part<ParticleSystem>(rock.transform));
        Set(rock, "animator", rock.gameObject.AddComponent<Animator>());
        Set(rock, "dissolveMat", new Material((Shader)null));
        Set(rock, "debuffParentObj", Part<DeckDebuffManager>(rock.transform));
        Set(rock, "descHandler", Part<DescriptionHandler>(rock.transform));
        Set(Battle.ScrollSpawner, "obstaclesSOs", new[] { Asset<SpawnableSO>(so => { Set(so, "spawnableObject", rock); Set(so, "spawnSprite", Art(100, 100)); }) });
        Statuses(Player.StatusMgr);
        var icon = Host.Prefab("BuffIcon", typeof(UIEntityBuffItem));
        Parts(icon.GetComponent<UIEntityBuffItem>(), "iconImg", "valueTxt");
        Make<PlayerBuffIconManager>(m => Set(m, "buffItem", icon.GetComponent<UIEntityBuffItem>()));

        var deckFx = Player.DeckEffectManager;
        var wisp = Host.Prefab("Wisp", typeof(Wisp)).GetComponent<Wisp>();
        Set(wisp, "animator", wisp.gameObject.AddComponent<Animator>());
        Set(wisp, "damage_Txt", Part<TextMeshProUGUI>(wisp.transform));
        Set(wisp, "descHandler", Part<DescriptionHandler>(wisp.transform));
        var panel = Part<UIEntityStatPanel>(wisp.transform);
        Set(panel, "statHealthBar", Part<HealthBar>(panel.transform));
        Parts(panel, "powerObj", "shieldObj", "powerTxt", "shieldTxt");
        Set(wisp, "statPanel", panel);
        Set(deckFx, "wispPrefab", wisp.gameObject);
        Set(deckFx, "spawnPoints", Enumerable.Range(0, 3).Select(_ => Part<Transform>(deckFx.transform)).ToArray());
        Set(deckFx, "spawnEnemyPoints", Enumerable.Range(0, 3).Select(_ => Part<Transform>(deckFx.transform)).ToArray());
        var split = Host.Prefab("Split", typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(SplitProjectile)).GetComponent<SplitProjectile>();
        Set(split, "collectTrigger", Part<CollectTrigger>(split.transform));
        Set(split, "collisionCol", split.GetComponent<CircleCollider2D>());
        Set(split, "circleCollider", split.GetComponent<CircleCollider2D>());
        Set(deckFx, "splitProjectilePrefab", split);
    }

    static ScrollSO Typed(eDeckType deckType, Type effect) => Set(ScrollOf(Fx(effect)), "deckType", deckType);

    static void Statuses(EntityStatusManager mgr) => Get<List<StatusBase>>(mgr, "statusDataList").AddRange(new[]
    {
        Template<BuffNextTurnShield>(eStatusType.Buff, so => Set(so, "buffType", eBuffType.NextTurnShield)),
        Template<BuffPierce>(eStatusType.Buff, so => Set(so, "buffType", eBuffType.Pierce)),
        Template<BuffGuaranteedCritical>(eStatusType.Buff, so => Set(so, "buffType", eBuffType.GuaranteedCritical)),
        Template<BuffExtendShield>(eStatusType.Buff, so => Set(so, "buffType", eBuffType.ExtendShield)),
        Template<DebuffSuppression>(eStatusType.DeBuff, so => Set(so, "debuffType", eDebuffType.Suppression)),
        Template<DebuffFainting>(eStatusType.DeBuff, so => Set(so, "debuffType", eDebuffType.Fainting)),
    });

    static StatusBase Template<T>(eStatusType kind, Action<BuffSO> type) where T : StatusBase
    {
        var so = Asset<BuffSO>(s => { Set(s, "statusType", kind); Set(s, "tickTiming", eBuffTickTiming.OnTurnEnd); Set(s, "isDisplayTurn", true); type(s); });
        return Set(Host.Prefab(typeof(T).Name, typeof(T)).GetComponent<T>(), "statusSO", so);
    }
}
