/*
 * Relic effect that adds addRewardCount, fixed at one, to the battle system's ExtraRewardCount
 * each time it receives the OnBattleEnd trigger. As an IMysteryRelicCounter, DisplayCount shows
 * the remaining battles recorded for RelicID in the stage progress mystery relic list, or 0 when
 * not a mystery relic or no entry matches.
 */
using UnityEngine;

public class RewardCountControlEffect : BaseRelicEffect, IMysteryRelicCounter
{
    private int addRewardCount = 1;
    [SerializeField]
    private bool isMysteryRelicField;

    [HideInInspector]
    public int RelicID { get; set; }
    public bool IsMysteryRelic
    {
        get => isMysteryRelicField;
        set => isMysteryRelicField = value;
    }
    [HideInInspector]
    public int BattleBonus { get; set; }

    public override RelicEffectUsageScope UsageScope => RelicEffectUsageScope.BattleOnly;
    public override int DisplayCount
    {
        get
        {
            if (!IsMysteryRelic) return 0;

            var relicData = System.Linq.Enumerable.FirstOrDefault(System.Linq.Enumerable.Where(SingletonPass<GameDataManager>.instance.stageProgressData.mysteryRelicList, data => data.id == RelicID));
            if (relicData.id != 0 && relicData.id == RelicID)
                return relicData.remainingBattles;

            return 0;
        }
    }

    public override void Trigger(RelicEffectTrigger trigger, Entity target)
    {
        // Every other trigger is ignored.
        if (trigger == RelicEffectTrigger.OnBattleEnd)
        {
            player.BattleSystem.ExtraRewardCount += addRewardCount;
        }   
    }
}
