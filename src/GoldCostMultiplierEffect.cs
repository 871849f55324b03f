/*
 * Global-scope relic effect exposing an inspector-set integer Multiplier, default three,
 * read-only.
 */
using UnityEngine;

public class GoldCostMultiplierEffect : BaseRelicEffect
{
    [SerializeField]
    private int multiplier = 3;
    public int Multiplier => multiplier;

    public override RelicEffectUsageScope UsageScope => RelicEffectUsageScope.Global;
}
