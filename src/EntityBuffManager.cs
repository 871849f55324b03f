/*
 * Keeps an entity's active buffs and debuffs in one list, merging a new condition into an existing
 * one of the same type instead of stacking a second copy. Damage modifiers chain through the list
 * in order, and turn-timing ticks expire and remove conditions, with icons shown, updated or
 * hidden to match. SetBattleSystem must be called before AddBuff, which asks the battle system to
 * recompute enemy state after every add.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EntityBuffManager : MonoBehaviour
{
    /// <summary>
    /// Holds at most one IBuff per buffType and one IDebuff per debuffType when conditions are
    /// added through AddBuff; other conditions are always appended.
    /// </summary>
    private List<ICondition> activeBuffs = new List<ICondition>();

    private Entity ownerEntity;

    [SerializeField] private Transform buffIconParent;

    private BattleSystem battleSystem;


    /// <summary> 적용 중인 버프가 하나라도 있는지 </summary>
    public bool HasAnyBuff => activeBuffs.Count > 0;
    /// <summary> 현재 활성 상태 버프 목록 </summary>
    public List<ICondition> ActiveBuffs => activeBuffs;

    private void OnEnable()
    {
        I2.Loc.LocalizationManager.OnLocalizeEvent += OnLocalize;
    }

    private void OnDisable()
    {
        I2.Loc.LocalizationManager.OnLocalizeEvent -= OnLocalize;
    }

    void Awake()
    {
        ownerEntity = GetComponent<Entity>();
    }

    /// <summary>
    /// Refreshes the text on every auto-shown icon after a language change.
    /// </summary>
    void OnLocalize()
    {
        foreach(var buff in activeBuffs)
        {
            if(buff.AutoShowIcon)
                Singleton<PlayerBuffIconManager>.instance.UpdateBuffIcon(buff, ownerEntity);
        }
    }

    /// <summary>
    /// 버프 추가: 같은 타입이면 갱신, 아니면 신규 등록
    /// </summary>
    public void AddBuff(ICondition newBuff, int baseValue, Entity owner)
    {
        ICondition existingBuff = null;

        if(newBuff is IBuff newB)
        {
            existingBuff = activeBuffs.FirstOrDefault(b => b is IBuff eb && eb.buffType == newB.buffType);
        }
        else if(newBuff is IDebuff newD)
        {
            existingBuff = activeBuffs.FirstOrDefault(b => b is IDebuff eb && eb.debuffType == newD.debuffType);
        }

        if(existingBuff != null)
        {
            existingBuff.OnApply(baseValue, owner);

            if(existingBuff.AutoShowIcon)
                Singleton<PlayerBuffIconManager>.instance.UpdateBuffIcon(existingBuff, owner);
        }
        else
        {
            if(newBuff is IReactiveBuff rb)
                rb.Subscribe(owner);

            newBuff.OnApply(baseValue, owner);
            activeBuffs.Add(newBuff);

            if(newBuff.AutoShowIcon)
                Singleton<PlayerBuffIconManager>.instance.ShowBuffIcon(newBuff, owner, buffIconParent);
        }

        battleSystem.ComputeEnemyState();
    }


    public void RemoveBuff()
    {

    }

    /// <summary>
    /// 턴 시작 시 버프 스택 감소 및 만료 처리
    /// </summary>
    public void OnTurnStart(Entity owner)
    {
        ProcessBuffTicks(owner, eBuffTickTiming.OnTurnStart);
    }

    public void OnMyTurnEnd(Entity owner)
    {
        ProcessBuffTicks(owner, eBuffTickTiming.OnMyTurnEnd);
    }

    public void OnTurnEnd(Entity owner)
    {
        ProcessBuffTicks(owner, eBuffTickTiming.OnTurnEnd);
    }

    /// <summary>
    /// 공격 대미지 계산
    /// </summary>
    public int ApplyDamageMods(int damage, Entity target = null)
    {
        int resultDamage = damage;
        foreach(var buff in activeBuffs)
            resultDamage = buff.ModifyDamage(resultDamage);

        return resultDamage;
    }

    /// <summary> 대미지 데미지 받을시 계산 </summary>
    public int ApplyTakeDamageMods(int damage, Entity owner)
    {
        int modified = damage;
        // Iterates a copy so a condition that adds or removes entries during the pass does not
        // break enumeration of the live list.
        foreach(var buff in activeBuffs.ToList())
            modified = buff.ModifyTakeDamage(modified);

        return modified;
    }

    /// <summary> 버프가 적용중인지 </summary>
    public bool HasBuffType(eBuffType type)
    {
        return activeBuffs.Any(buff =>
            buff is IBuff b && b.buffType == type
        );
    }

    /// <summary>
    /// Returns the DisplayValue of the first matching buff, or 0 when none is active.
    /// </summary>
    public int GetBuffValue(eBuffType type)
    {
        if(HasBuffType(type))
        {
            return activeBuffs.Find(buff =>
            buff is IBuff b && b.buffType == type).DisplayValue;
        }

        return 0;
    }

    public bool HasDebuffType(eDebuffType type)
    {
        return activeBuffs.Any(buff =>
            buff is IDebuff b && b.debuffType == type
        );
    }

    public int GetDebuffValue(eDebuffType type)
    {
        if(HasDebuffType(type))
        {
            return activeBuffs.Find(buff =>
            buff is IDebuff b && b.debuffType == type).DisplayValue;
        }

        return 0;
    }

    /// <summary> 반격이 전부 완료되었는지 확인 </summary>
    public bool IsAllCounterDone()
    {
        bool exitstCounter = false;

        foreach(var buff in activeBuffs)
        {
            if(buff is CounterBuff counter)
            {
                exitstCounter = true;
                if(!counter.IsCounterDone)
                    return false;
            }
        }

        if(exitstCounter) return true;

        return true;
    }

    /// <summary> 반사 관련 버프가 있는지 확인하는 메서드 </summary>
    public bool HasReflectBuff()
    {
        return activeBuffs.Any(b => b is DamageReflect);
    }

    /// <summary> 반사 버프 발동 시 피해 처리 (여러 개 있을 수 있음) </summary>
    public void TriggerReflect(Entity owner, int damage)
    {
        foreach(var buff in activeBuffs)
        {
            if(buff is DamageReflect reflectBuff)
            {
                reflectBuff.OnReflect(owner, damage);
            }
        }
    }

    /// <summary> 일정 버프 찾기 </summary>
    public T GetBuff<T>() where T : class,ICondition
    {
        return activeBuffs.FirstOrDefault(b => b is T) as T;
    }

    /// <summary> 턴 타이밍 처리 </summary>
    void ProcessBuffTicks(Entity owner, eBuffTickTiming timing)
    {
        for(int i = activeBuffs.Count - 1; i >= 0; i--)
        {
            var b = activeBuffs[i];
            if(b.TickTiming == timing)
            {
                b.OnTurnStart();

                if(b.IsExpired)
                {
                    if(b.AutoShowIcon)
                        Singleton<PlayerBuffIconManager>.instance.HideBuffIcon(b, owner);

                    activeBuffs.RemoveAt(i);
                }
                else if(b.AutoShowIcon)
                    Singleton<PlayerBuffIconManager>.instance.UpdateBuffIcon(b, owner);
            }
        }
    }

    public void SetBattleSystem(BattleSystem bs)
    {
        battleSystem = bs;
    }

    /// <summary>
    /// Builds a temporary ReusableRelicBuff only to drive the icon; it never enters activeBuffs, so
    /// it affects no damage or tick logic.
    /// </summary>
    public void ShowRelicIcon(eBuffType buffType, int displayValue, Entity owner)
    {
        var dummyBuff = new ReusableRelicBuff(buffType, displayValue);
        Singleton<PlayerBuffIconManager>.instance.ShowBuffIcon(dummyBuff, owner, buffIconParent);
    }

    public void HideRelicIcon(eBuffType buffType, Entity owner)
    {
        var dummyBuff = new ReusableRelicBuff(buffType, 1);
        Singleton<PlayerBuffIconManager>.instance.HideBuffIcon(dummyBuff, owner);
    }
}
