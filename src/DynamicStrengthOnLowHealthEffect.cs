/*
 * Low-health relic effect: ApplyEffect adds strengthBonus power and RemoveEffect subtracts the
 * same amount, so paired calls cancel.
 */
using UnityEngine;

public class DynamicStrengthOnLowHealthEffect : BaseDynamicEffectOnLowHealth
{
    [SerializeField]
    private int strengthBonus = 3;

    protected override void ApplyEffect()
    {
        // 플레이어에게 힘 부여
        player.AddPower(strengthBonus);
    }

    protected override void RemoveEffect()
    {
        player.AddPower(-strengthBonus);
    }
}
