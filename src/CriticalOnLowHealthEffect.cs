/*
 * Low-health relic effect: ApplyEffect gives the player one stack of GuaranteedCritical, and
 * RemoveEffect removes that buff type, so the two hooks toggle it.
 */
using UnityEngine;

public class CriticalOnLowHealthEffect : BaseDynamicEffectOnLowHealth
{
    private eBuffType buffTypeToGrant = eBuffType.GuaranteedCritical;

    protected override void ApplyEffect()
    {
        // 버프 부여 로직
        StatusBase statusBase = player.StatusMgr.GetBuffBaseForType(buffTypeToGrant);
        if (statusBase != null)
        {
            player.StatusMgr.AddBuff(statusBase, 1, player);
        }
    }

    protected override void RemoveEffect()
    {
        // 버프 회수 로직
        player.StatusMgr.RemoveBuff(buffTypeToGrant);
    }
}
