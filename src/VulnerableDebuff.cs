/*
 * Multiplies the damage its owner takes by 1.5 for a number of turns set on apply. The count drops
 * at the start of each of the owner's turns, and the debuff expires at zero.
 */
using UnityEngine;

public class VulnerableDebuff : DebuffBase
{
    protected bool isActive;

    public override eDebuffType debuffType => eDebuffType.Vulnerable;
    public override bool IsExpired => remainingTurns <= 0;

    private float ratio = 1.5f;

    public override eBuffTickTiming TickTiming => eBuffTickTiming.OnMyTurnStart;

    public override void OnApply(int baseValue, Entity owner)
    {
        base.OnApply(baseValue, owner);

        // baseValue becomes the turn count, so 2 lasts through two turn starts.
        remainingTurns = baseValue;
    }

    public override void OnTurnStart()
    {
        remainingTurns--;
    }

    public override int ModifyTakeDamage(int damage)
    {
        // 7 damage becomes 10.5, which rounds to even, so 10.
        return Mathf.RoundToInt(damage * ratio);
    }
}
