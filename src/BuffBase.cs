/*
 * Default buff behaviour that concrete buffs override: damage dealt and taken pass through
 * unchanged, turn ticks and resets do nothing, and the buff counts as expired while remainingTurns
 * is zero or less, which holds from the start unless a subclass raises it.
 */
using UnityEngine;

public class BuffBase : IBuff, ICondition
{
    public virtual eBuffType buffType => eBuffType.Strength;
    public virtual eBuffTickTiming TickTiming => eBuffTickTiming.OnTurnStart;

    protected int totalDamage;
    protected int remainingTurns;
    protected int BaseValue;
    protected Entity owner;
    public virtual bool IsExpired => remainingTurns <= 0;
    public int MaxStacks => 1000;

    public virtual bool AutoShowIcon => true;

    public virtual int DisplayValue => baseValue;

    public virtual int baseValue => BaseValue;

    public virtual int ModifyDamage(int damage)
    {
        return damage;
    }

    public virtual int ModifyTakeDamage(int damage)
    {
        return damage;
    }

    /// <summary>
    /// Only records the owner; subclasses call this first and store the value themselves.
    /// </summary>
    public virtual void OnApply(int baseValue, Entity owner)
    {
        this.owner = owner;
    }

    public virtual void OnTurnStart() { }

    public virtual void Reset()
    {
        
    }
}
