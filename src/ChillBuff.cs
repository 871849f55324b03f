/*
 * A debuff that multiplies the damage ModifyDamage receives by reducedAmount, rounded to the
 * nearest integer, for a number of turns. Applying it adds turns to any left, and Reset restores
 * the count from the last apply.
 */
using UnityEngine;

public class ChillBuff : DebuffBase
{
    int baseRemainingTurns;
    float reducedAmount;

    public override eBuffTickTiming TickTiming => eBuffTickTiming.OnTurnEnd;
    public override eDebuffType debuffType => eDebuffType.Chills;

    public override bool IsExpired => remainingTurns <= 0;

    public override void OnApply(int baseValue, Entity owner)
    {
        base.OnApply(baseValue, owner);
        baseRemainingTurns = baseValue;
        remainingTurns += baseValue;
    }

    public override void Reset()
    {
        remainingTurns = baseRemainingTurns;
    }

    public override void OnTurnStart()
    {
        remainingTurns--;
    }

    public override int ModifyDamage(int damage)
    {
        // With factor 0.5, damage 7 gives 3.5, which rounds to 4; reducedAmount is 0 until
        // SetReducedAmount is called.
        return Mathf.RoundToInt(damage * reducedAmount);
    }

    public void SetReducedAmount(float reducedAmount)
    {
        this.reducedAmount = reducedAmount;
    }
}
