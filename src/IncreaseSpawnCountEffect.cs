/*
 * BattleOnly relic effect that only exposes its inspector-set BonusAmount for other code.
 */
using UnityEngine;

public class IncreaseSpawnCountEffect : BaseRelicEffect
{
    [SerializeField]
    private int bonusAmount; // 추가 보너스 수치

    public int BonusAmount => bonusAmount;
    public override RelicEffectUsageScope UsageScope => RelicEffectUsageScope.BattleOnly;
}
