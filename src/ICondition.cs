using UnityEngine;

/// <summary>
/// Shared contract for buffs and debuffs. By default a condition ticks at turn start, stacks, and
/// shows an icon automatically.
/// </summary>
public interface ICondition
{
    void Reset();

    bool IsExpired { get; }
    eBuffTickTiming TickTiming => eBuffTickTiming.OnTurnStart;

    bool IsStackable => true;
    public int MaxStacks { get; }
    public bool AutoShowIcon => true;
    public int DisplayValue { get; }

    void OnTurnStart();

    int ModifyDamage(int incomingDamage);

    int ModifyTakeDamage(int damage);
    /// <summary>
    /// 처음 적용시 발동되는 기능, 
    /// </summary>
    /// <param name="baseValue"></param>
    /// <param name="owner">function 소유자(Self / Opponent)</param>
    void OnApply(int baseValue, Entity owner);
}
