/*
 * Holds the player's relics as RuntimeRelic entries, each pairing a RelicSO with its own effect
 * instance. Other systems query it for combat values, triggers and debuff changes. In Awake it
 * rebuilds the list from GameDataManager without calling Setup. Effects become active through
 * Setup: AcquireOnly effects on acquisition, the others through SetupForBattle or SetupForShop,
 * and temporary ones through ActivateTemporaryRelic or RegisterTemporaryRelic. Effects that
 * implement IPostTurnStartHandler are also kept in a second list. That list runs each turn and
 * drops a handler once it reports it is finished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class RelicManager : MonoBehaviour
{
    [Header("테스트용 유물 목록")]
    [SerializeField] List<RelicSO> testRelicSOs = new List<RelicSO>();

    private List<RuntimeRelic> relics = new List<RuntimeRelic>();
    private List<IPostTurnStartHandler> postTurnHandlers = new List<IPostTurnStartHandler>();

    /// <summary>
    /// True only while RunPostTurnStartHandlers is looping through the handlers.
    /// </summary>
    public bool IsInPostTurnPhase { get; private set; } = false;

    [SerializeField] private RelicEffectIconDisplayer relicIconDisplayer;
    [SerializeField] private UIRelicEffectVisualUtil visualUtil;
    [SerializeField] private Player player;

    void Awake()
    {
        // 테스트용 유물 로드
        AddTestRelics();
        // Reads GameDataManager.instance here, so that instance must already exist when this Awake
        // runs.
        SetupFromGameData();
    }

    void Start()
    {
    }

    void OnDestroy()
    {
        ClearAllRelics();
    }
    void AddTestRelics()
    {
    }
    /// <summary>
    /// Compares relics by RelicSO reference, so a relic asset that is already loaded is ignored.
    /// Unlike AcquireRelic, this neither saves the relic nor calls Setup.
    /// </summary>
    public void LoadRelic(RelicSO relic)
    {
        if (relics.Any(r => r.RelicSO == relic))
            return;

        // Effect 객체 생성 – 그대로 참조로 유지하여 상태 초기화 방지
        var effect = relic.CreateEffectInstance();
        relics.Add(new RuntimeRelic(relic, effect, false));

        if (effect is IPostTurnStartHandler postTurnHandler)
            RegisterPostTurnHandler(postTurnHandler);
    }

    // 유물 획득 시 OnAcquire 호출
    public RuntimeRelic AcquireRelic(RelicSO relic)
    {
        // 중복 획득 방지
        if (relics.Any(r => r.RelicSO == relic))
            return null;

        // Effect 객체 생성 (SO는 생성자에서 받음)
        var effect = relic.CreateEffectInstance();
        var runtime = new RuntimeRelic(relic, effect);
        relics.Add(runtime);
        // Recording the relic in GameDataManager means a later SetupFromGameData loads it again.
        // Its existing entry then keeps it from being duplicated.
        GameDataManager.instance.AddRelic(relic);

        // 획득 1회성 효과 즉시 실행
        if (effect.UsageScope == RelicEffectUsageScope.AcquireOnly)
        {
            // Only AcquireOnly effects are set up here. Battle, ShopOnly and Global effects wait
            // for SetupForBattle or SetupForShop.
            effect.Setup(player, relic.SpawnSprite, visualUtil);
        }

        // 턴 시작 후 실행할 핸들러가 있으면 등록
        if (effect is IPostTurnStartHandler postTurnHandler)
            RegisterPostTurnHandler(postTurnHandler);

        return runtime;
    }
    public void RegisterPostTurnHandler(IPostTurnStartHandler handler)
    {
        // The Contains check keeps one handler from being added twice.
        // RegisterPostTurnStartHandler performs the same check.
        if (!postTurnHandlers.Contains(handler))
            postTurnHandlers.Add(handler);
    }
    /// <summary>
    /// 전투용 초기화 – 전투에서 사용할 유물 효과만 Setup 호출
    /// </summary>
    public void SetupForBattle()
    {
        foreach (var runtime in relics)
        {
            var scope = runtime.Effect.UsageScope;
            // Global effects are also set up by SetupForShop, so running both paths calls Setup
            // more than once on the same instance.
            if (scope == RelicEffectUsageScope.Battle || scope == RelicEffectUsageScope.Global)
            {
                var relicSprite = runtime.RelicSO.SpawnSprite;
                runtime.Effect.Setup(player, relicSprite, visualUtil);
            }
        }
    }

    // 상점에서 사용할 유물 효과만 Setup 호출
    // 플레이어 파라미터는 null 전달(상점에는 플레이어가 없으므로)
    public void SetupForShop()
    {
        foreach (var runtime in relics)
        {
            var scope = runtime.Effect.UsageScope;
            if (scope == RelicEffectUsageScope.ShopOnly || scope == RelicEffectUsageScope.Global)
            {
                var relicSprite = runtime.RelicSO.SpawnSprite;
                runtime.Effect.Setup(null, relicSprite, visualUtil);
            }
        }
    }
    /// <summary>
    /// 전투 시작 시 효과(BaseStartBattleEffect 계열) 중
    /// 발동 가능한 유물만 아이콘으로 표시한 뒤 콜백을 호출합니다.
    /// </summary>
    public IEnumerator ShowRelicStartEffects(System.Action onComplete)
    {
        // Waits half a second before deciding which icons to show.
        yield return new WaitForSeconds(0.5f);

        var triggeredIcons = new List<Sprite>();
        foreach (var runtime in relics)
        {
            // Only top-level effects are checked, never the sub-effects inside a
            // CompoundRelicEffect. Example: with three relics where one start effect can trigger
            // and has an anchor, the list holds one sprite.
            if (runtime.Effect is BaseStartBattleEffect start &&
                start.CanTrigger && start.EffectAnchorType != eEffectAnchorType.None)
            {
                triggeredIcons.Add(runtime.RelicSO.SpawnSprite);
            }
        }


        if (triggeredIcons.Count > 0)
        {
            Vector3 spawnPos = player.HeadPosition;
            relicIconDisplayer.PlayRelicIconsInSequence(
                triggeredIcons,
                spawnPos,
                onComplete
            );
        }
        else
        {
            // With no icons to show, the callback runs at once so the caller is never left
            // waiting.
            onComplete?.Invoke();
        }
    }
    public void Trigger(RelicEffectTrigger trigger, Entity target)
    {
        foreach (var runtime in relics)
        {
            // A relic reacts only to triggers listed in its RelicSO.TriggerEvents.
            if (!runtime.RelicSO.TriggerEvents.Contains(trigger))
                continue;

            // 전투용 유물의 경우, 전투 컨텍스트가 아니면 무시
            if (runtime.Effect.UsageScope == RelicEffectUsageScope.Battle && !player.IsBattleContext())
                continue;

            runtime.Effect?.Trigger(trigger, target);
        }
    }

    /// <summary>
    /// This overload has no battle-context check, so Battle-scope effects receive these triggers
    /// outside battle as well.
    /// </summary>
    public void Trigger(RelicEffectTrigger trigger, Enemy enemy, EnemySO enemySO)
    {
        foreach (var runtime in relics)
        {
            if (runtime.RelicSO.TriggerEvents.Contains(trigger))
                runtime.Effect?.Trigger(trigger, enemy, enemySO);
        }
    }

    public void RunPostTurnStartHandlers()
    {
        IsInPostTurnPhase = true;
        // Iterating backwards lets RemoveAt(i) work safely, because removal only shifts entries
        // that were already visited. Example: with [A,B,C] where B returns true, the order is C,
        // then B (removed), then A.
        for (int i = postTurnHandlers.Count - 1; i >= 0; i--)
        {
            // A return value of true marks the handler as finished, so it is removed and does not
            // run on later turns.
            if (postTurnHandlers[i].OnPostTurnStart())
            {
                postTurnHandlers.RemoveAt(i);
            }
        }

        IsInPostTurnPhase = false;
    }


    /// <summary>
    /// 스타트 유물의 효과를 디버프에 증강시키기 위해서는 status에 유물 효과를 업데이트 해줘야 합니다.
    /// </summary>
    /// <param name="statusInstance"></param>
    public void ApplyDebuffEnhancements(StatusBase statusInstance)
    {
        foreach (var runtime in relics)
        {
            if (runtime.Effect is EnhanceDebuffEffect enhancer &&
                enhancer.DebuffToEnhance == statusInstance.DebuffType)
            {
                // AddToValue raises the existing status through OnApply. SetRatio only has an
                // effect when the status is DebuffChills.
                switch (enhancer.Type)
                {
                    case EnhanceDebuffEffect.EnhancementType.AddToValue:
                        statusInstance.OnApply(enhancer.AdditionalValue);
                        break;
                    case EnhanceDebuffEffect.EnhancementType.SetRatio:
                        if (statusInstance is DebuffChills chillStatus)
                        {
                            chillStatus.SetReducedRatio(enhancer.NewRatio);
                        }
                        break;
                }
                // The icon effect plays for every enhancer that matches the debuff type, even a
                // SetRatio enhancer on a status that is not chills.
                enhancer.PlayRelicIconEffect();
            }
        }
    }

    /// <summary>
    /// 스타트 유물의 효과를 디버프에 증강시키기 위해서는 status에 유물 효과를 업데이트 해줘야 합니다.
    /// 이 메서드는 새로운 상태를 부여할 때 사용합니다.
    /// </summary>
    /// <param name="debuffType"></param>
    /// <param name="baseValue"></param>
    /// <returns></returns>
    public int ModifyDebuffValue(eDebuffType debuffType, int baseValue)
    {
        // Only AddToValue enhancers count here. Example: a base of 3 with two matching +1 relics
        // returns 5, and each of those relics plays its icon.
        int finalValue = baseValue;
        foreach (var runtime in relics)
        {
            if (runtime.Effect is EnhanceDebuffEffect enhancer &&
                enhancer.Type == EnhanceDebuffEffect.EnhancementType.AddToValue &&
                enhancer.DebuffToEnhance == debuffType)
            {
                finalValue += enhancer.AdditionalValue;
                enhancer.PlayRelicIconEffect();
            }
        }
        return finalValue;
    }
    public void ClearAllRelics()
    {
        foreach (var relic in relics)
        {
            // Each effect gets Cleanup before the lists are emptied, so no effect is left active.
            relic.Effect?.Cleanup();
        }

        relics.Clear();
        postTurnHandlers.Clear();
    }

    /// <summary>
    /// Modifiers run as a chain in list order, each receiving the previous result, so their order
    /// changes the outcome. Only top-level effects are checked.
    /// </summary>
    public int ModifyAttack(int damage)
    {
        int result = damage;
        foreach (var relic in relics)
        {
            if (relic.Effect is IAttackModifier mod)
            {
                result = mod.ModifyAttack(result);
            }
        }
        return result;
    }

    /// <summary>
    /// Same chain as ModifyAttack, applied to incoming damage.
    /// </summary>
    public int ModifyTakeDamage(int damage)
    {
        foreach (var relic in relics)
        {
            if (relic.Effect is IModifyTakeDamage mod)
                damage = mod.ModifyTakeDamage(damage);
        }
        return damage;
    }

    public int ApplyFinalDamageReducers(int damage)
    {
        int result = damage;
        foreach (var relic in relics)
        {
            if (relic.Effect is IFinalDamageReducer reducer)
            {
                result = reducer.ReduceFinalDamage(result);
            }
        }
        return result;
    }

    /// <summary>
    /// Returns the rate of the first GoldBonusEffect found, so rates from several such relics do
    /// not add up. Returns 0 when there is none.
    /// </summary>
    public float GetGoldBonusRate()
    {
        foreach (var runtime in relics)
        {
            if (runtime.Effect is GoldBonusEffect goldBonus)
                return goldBonus.BonusRate;
        }
        return 0f;
    }
    public int GetGoldCostMultiplier()
    {
        // GetRelic also searches compound sub-effects and returns the first match. The fallback
        // value 1 leaves costs unchanged.
        var goldCostMulti = GetRelic<GoldCostMultiplierEffect>();
        if (goldCostMulti != null)
        {
            return goldCostMulti.Multiplier;
        }
        return 1;
    }


    public int ApplySelfDamageModifier(int damage)
    {
        var selfDamageRelic = GetRelic<SelfDamageReduceEffect>();
        if (selfDamageRelic != null)
        {
            // Adding 0.5 before flooring rounds half up. Example: damage 7 with ReduceRate 0.3
            // gives 4.9 + 0.5 = 5.4, which floors to 5.
            return Mathf.FloorToInt(damage * (1f - selfDamageRelic.ReduceRate) + 0.5f);
        }
        return damage;
    }

    // 보유한 유물 중 특정 타입의 유물 효과가 있는지 검사
    public bool HasRelic<T>() where T : BaseRelicEffect
    {
        // Checks each relic's own effect, then the sub-effects of a compound, one level deep.
        foreach (var runtime in relics)
        {
            // 현재 유물 효과가 T 타입인지 검사
            if (runtime.Effect is T)
                return true;
            // 복합 유물인 경우, 내부 sub 효과도 검사
            if (runtime.Effect is CompoundRelicEffect compound)
            {
                foreach (var sub in compound.subEffects)
                {
                    if (sub is T)
                        return true;
                }
            }
        }
        return false;
    }

    // 보유한 유물 중 특정 타입의 유물 효과를 반환
    public T GetRelic<T>() where T : BaseRelicEffect
    {
        // Returns the first match in list order, checking a relic's own effect before its
        // sub-effects.
        foreach (var runtime in relics)
        {
            if(runtime.Effect is T typed)
            {
                return typed;
            }
            if (runtime.Effect is CompoundRelicEffect compound)
            {
                foreach (var sub in compound.subEffects)
                {
                    if (sub is T typedSub)
                        return typedSub;
                }
            }
        }
        return null;
    }

    public List<RuntimeRelic> GetAllRuntimeRelics()
    {
        // Returns the live list, not a copy, so a caller that changes it changes this manager's
        // relics.
        return relics;
    }
    public void SetupFromGameData()
    {
        foreach (RelicSO relicSO in GameDataManager.instance.OwnedRelics)
        {
            // relics 리스트에 있는 각 RuntimeRelic의 RelicSO가 relicSO와 같은지 검사
            bool exists = relics.Any(relic => relic.RelicSO == relicSO);

            if (!exists)
            {
                LoadRelic(relicSO);
            }
        }
        // Mystery relics from the save are added as temporary entries without Setup and without
        // post-turn registration. ActivateTemporaryRelic does both later.
        foreach (var relicSave in GameDataManager.instance.stageProgressData.mysteryRelicList)
        {
            TemporaryRelicSO temporaryRelicSO = GameDataManager.instance.GetMysteryEventRelicSO(relicSave.id) as TemporaryRelicSO;

            // The lookup result is cast to TemporaryRelicSO. If it is null or of another type, the
            // entry is skipped.
            if (temporaryRelicSO != null && !relics.Any(r => r.RelicSO == temporaryRelicSO))
            {
                BaseRelicEffect effect = temporaryRelicSO.CreateEffectInstance();

                if (effect is IMysteryRelicCounter counter)
                {
                    // Gives the effect its relic ID and marks it as coming from a mystery event.
                    counter.RelicID = temporaryRelicSO.ID;
                    counter.IsMysteryRelic = true;
                }

                RuntimeRelic runtime = new RuntimeRelic(temporaryRelicSO, effect, isTemporary: true);
                relics.Add(runtime);
            }
        }
    }
    public RuntimeRelic ActivateTemporaryRelic(RelicSO relicSO)
    {
        // IsTemporary 플래그가 true인 항목만 검색
        RuntimeRelic temporaryRelic = relics.FirstOrDefault(r => r.RelicSO == relicSO && r.IsTemporary);
        if (temporaryRelic == null)
            return null;

        // Setup runs on every call, so activating the same relic twice sets it up twice.
        temporaryRelic.Effect.Setup(player, temporaryRelic.RelicSO.SpawnSprite, visualUtil);

        if (temporaryRelic.Effect is IPostTurnStartHandler postTurnHandler)
            RegisterPostTurnStartHandler(postTurnHandler);

        return temporaryRelic;
    }
    public bool CheckAndTriggerImmunity(eDebuffType debuffType)
    {
        foreach (var runtime in relics)
        {
            // The first matching immunity plays its icon and ends the search. Only top-level
            // effects are checked.
            if (runtime.Effect is SpecificDebuffImmunityEffect specificImmunity &&
                specificImmunity.DebuffToBlock == debuffType)
            {
                specificImmunity.PlayRelicIconEffect();
                return true;
            }
        }
        return false;
    }

    public int GetBonusSpawnCount()
    {
        int bonus = 0;
        foreach (var runtime in relics)
        {
            // Bonuses from all matching top-level effects are added together. With no such relic
            // the result is 0.
            if (runtime.Effect is IncreaseSpawnCountEffect spawnBonus)
            {
                bonus += spawnBonus.BonusAmount;
            }
        }
        return bonus;
    }
    public void RegisterPostTurnStartHandler(IPostTurnStartHandler handler)
    {
        if (!postTurnHandlers.Contains(handler))
            postTurnHandlers.Add(handler);
    }
    public RuntimeRelic RegisterTemporaryRelic(RelicSO relicSO)
    {
        if (relics.Any(r => r.RelicSO == relicSO))
            return null;

        // Unlike the mystery relics loaded in SetupFromGameData, this one is set up and registered
        // immediately and also recorded in the collection.
        var effect = relicSO.CreateEffectInstance();
        var runtime = new RuntimeRelic(relicSO, effect, true);
        relics.Add(runtime);

        // 도감 등록 업데이트
        GameDataManager.instance.slotsaveData.SaveCollectionByRelicId(relicSO.ID);

        // Setup 호출하여 내부 Enable() 및 필요한 초기화 진행
        effect.Setup(player, relicSO.SpawnSprite, visualUtil);

        // IPostTurnStartHandler 구현체는 리스트에 등록해줘야 합니다.
        if (effect is IPostTurnStartHandler postTurnHandler)
            RegisterPostTurnStartHandler(postTurnHandler);

        Debug.Log($"[임시 유물 등록] {relicSO.DisplayName}가 전투 동안 활성화됩니다.");
        return runtime;
    }
    public int GetTotalExtraShots()
    {
        int totalExtra = 0;
        foreach (var runtime in relics)
        {
            // Counts both top-level effects and one level of compound sub-effects. Example: a +1
            // relic plus a compound holding +1 and +2 gives a total of 4.
            if (runtime.Effect is ExtraShotRelicEffect extraEffect)
            {
                totalExtra += extraEffect.ExtraShotAmount;
            }
            else if (runtime.Effect is CompoundRelicEffect compound)
            {
                foreach (var sub in compound.subEffects)
                {
                    if (sub is ExtraShotRelicEffect subExtra)
                        totalExtra += subExtra.ExtraShotAmount;
                }
            }
        }
        return totalExtra;
    }
}
