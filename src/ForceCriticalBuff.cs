/*
 * One-turn buff that makes the owner's next hit critical and carries that over a turn if it goes
 * unused. OnApply hooks MarkDamage to the owner's attack event. OnTurnStart forces another
 * critical when no attack was seen, then unhooks and expires.
 */
using UnityEngine;

public class ForceCriticalBuff : BuffBase
{
    private bool expired;
    private bool didDealDamageThisTurn;
    public override eBuffType buffType => eBuffType.ForceCritical;
    public override bool IsExpired => expired;
    /// <summary>
    /// The check runs before the handler is removed. Removal and subscription both use
    /// OnAttackEntityHandler.
    /// </summary>
    public override void OnTurnStart()
    {
        if (!didDealDamageThisTurn)
        {
            owner.ForceNextCritical();
        }

        if(owner != null)
        {
            owner.OnAttackEntityHandler -= MarkDamage;
        }

        expired = true;
    }

    public override void OnApply(int baseValue, Entity owner)
    {
        base.OnApply(baseValue, owner);
        didDealDamageThisTurn = false;

        // This uses this.owner, so base.OnApply must run first to set it.
        this.owner.OnAttackEntityHandler += MarkDamage;
    }

    private void MarkDamage()
    {
        didDealDamageThisTurn = true;
    }
}
