/*
 * Buff that grants a delayed shield. Every OnApply adds baseValue to the pending total and keeps
 * one turn left; the next OnTurnStart adds the whole total as shield and expires. Applying 5 and
 * then 3 gives an 8 shield.
 */
using UnityEngine;

public class NextTurnShieldBuff : BuffBase
{
    private int shieldAmount = 0;
    private int totalShieldAmount;

    public NextTurnShieldBuff(int shield)
    {
        shieldAmount = shield;
    }
    public override eBuffType buffType => eBuffType.NextTurnShield;

    public override bool IsExpired => remainingTurns <= 0;

    public override int baseValue => totalShieldAmount;

    public override int DisplayValue => totalShieldAmount;
    public override void OnApply(int baseValue, Entity owner)
    {
        base.OnApply(baseValue, owner);
        totalShieldAmount += baseValue;
        remainingTurns = 1; 
    }

    public override void OnTurnStart()
    {
        owner.AddShield(totalShieldAmount);
        remainingTurns = 0;
    }
}
