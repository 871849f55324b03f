/*
 * Buff that forces the owner's next attack to be critical when applied. It hides its icon on the
 * owner's first attack event afterward and unhooks itself, so the handler runs once.
 */
using UnityEngine;

public class GuaranteedCriticalBuff : BuffBase
{
    private bool expired = false;
    public override eBuffType buffType => eBuffType.GuaranteedCritical;

    public override bool IsExpired => expired;

    public override void OnTurnStart()
    {
    }

    public override void OnApply(int baseValue, Entity owner)
    {
        base.OnApply(baseValue, owner);
        owner.ForceNextCritical();
        owner.OnAttackEntityHandler += RemoveThis;
    }

    private void RemoveThis()
    {
        // Unhooking first keeps later attacks from hiding the icon again.
        owner.OnAttackEntityHandler -= RemoveThis;
        Singleton<PlayerBuffIconManager>.instance.HideBuffIcon(this, owner);
    }

    private void CheckAttackStatus()
    {
        if (!owner.DidAttackThisTurn)
        {
            owner.ForceNextCritical();
        }
    }
}
