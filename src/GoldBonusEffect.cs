/*
 * Exposes a gold bonus rate with a global usage scope; it holds no logic.
 */
using UnityEngine;

public class GoldBonusEffect : BaseRelicEffect
{
    [SerializeField] private float bonusRate;
    public float BonusRate => bonusRate;

    public override RelicEffectUsageScope UsageScope => RelicEffectUsageScope.Global;
}
