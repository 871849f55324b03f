/*
 * Buff that lasts one turn: applying it sets one remaining turn, and the next OnTurnStart uses
 * that turn. IsExtendingShield is always true.
 */
using UnityEngine;

public class ShieldExtendBuff : BuffBase
{
    public override eBuffType buffType => eBuffType.ExtendShield;

    public override void OnApply(int baseValue, Entity owner)
    {
        base.OnApply(baseValue, owner);
        remainingTurns = 1;
    }

    public override void OnTurnStart()
    {
        remainingTurns--;
    }

    public bool IsExtendingShield => true;
}
