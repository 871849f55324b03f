/*
 * Default debuff that subclasses override. It reports Poison, ticks at turn end, and expires once
 * remainingTurns reaches zero, showing those turns on its icon; damage passes through unchanged.
 */
using UnityEngine;

public class DebuffBase : IDebuff
{
    protected int totalDamage;
    protected int remainingTurns;
    protected Entity owner;
    public virtual eDebuffType debuffType => eDebuffType.Poison;
    public virtual eBuffTickTiming TickTiming => eBuffTickTiming.OnTurnEnd;
    public virtual bool IsExpired => remainingTurns <= 0;
    public int MaxStacks => 1000;
    public virtual bool AutoShowIcon => true;

    public virtual int DisplayValue => remainingTurns;

    public virtual int ModifyDamage(int damage) => damage;

    public virtual int ModifyTakeDamage(int damage) => damage;

    /// <summary>
    /// Subclasses call this first so that owner is set before they use it.
    /// </summary>
    public virtual void OnApply(int baseValue, Entity owner)
    {
        this.owner = owner;
    }

    public virtual void OnTurnStart()
    {
    }

    public virtual void Reset()
    {
    }
}
