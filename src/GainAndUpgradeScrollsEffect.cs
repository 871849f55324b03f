/*
 * AcquireOnly relic effect holding counts of scrolls to gain and to upgrade, exposed read-only for
 * the code applying them.
 */
using UnityEngine;

public class GainAndUpgradeScrollsEffect : BaseRelicEffect
{
    [SerializeField]
    private int scrollsToGain = 3; // 획득할 Scroll 개수
    [SerializeField]
    private int scrollsToUpgrade = 5;

    public int ScrollsToGain => scrollsToGain;
    public int ScrollsToUpgrade => scrollsToUpgrade;

    public override RelicEffectUsageScope UsageScope => RelicEffectUsageScope.AcquireOnly;
}
