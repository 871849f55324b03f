/*
 * Exposes a shop discount rate; its usage scope limits it to shops.
 */
using UnityEngine;

public class ShopDiscountEffect : BaseRelicEffect
{
    [SerializeField] private float discountRate;
    public float DiscountRate => discountRate;

    public override RelicEffectUsageScope UsageScope => RelicEffectUsageScope.ShopOnly;
}
