/*
 * Cancels whole hits: while uses remain, each positive incoming damage becomes zero and costs one
 * use, and the buff icon manager is told so the shown count, which is the remaining uses, stays
 * current.
 */
using UnityEngine;

public class AvoidanceBuff : BuffBase
{
    bool used = false;
    int remainingUses;

    public override bool IsExpired => remainingUses <= 0;

    public override eBuffType buffType => eBuffType.Avoidance;
    public override eBuffTickTiming TickTiming => eBuffTickTiming.OnEffectActive;

    public override int DisplayValue => remainingUses;
    public override int baseValue => BaseValue;

    public override void OnApply(int baseValue, Entity owner)
    {
        base.OnApply(baseValue, owner);
        BaseValue = baseValue;

        // Uses stack on reapply: 2 left plus an apply of 3 gives 5, while a spent buff starts
        // fresh from the applied value.
        if (remainingUses <= 0)
        {
            remainingUses = baseValue;
        }
        else
        {
            remainingUses += baseValue;
        }
    }

    public override int ModifyTakeDamage(int damage)
    {
        // Zero or negative damage passes through unchanged and costs no use.
        if(damage > 0 && remainingUses > 0)
        {
            remainingUses--;
            Singleton<PlayerBuffIconManager>.instance.UpdateBuffIcon(this, owner);
            return 0;
        }

        return damage;
    }
}
