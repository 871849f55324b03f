/*
 * Global-scope relic effect that, on each OnBattleEnd trigger, adds goldAmount gold through
 * GameDataManager and plays the icon effect, unless the stage progress flag
 * isSpiritIncenseBurnerUsed is set.
 */
using UnityEngine;

public class TemporaryGoldOnWinEffect : BaseRelicEffect
{
    [SerializeField]
    private int goldAmount = 15;

    public override RelicEffectUsageScope UsageScope => RelicEffectUsageScope.Global;

    public override void Cleanup()
    {
        base.Cleanup();
    }

    public override void Trigger(RelicEffectTrigger trigger, Entity target)
    {
        // Other triggers do nothing; the flag is read from shared stage progress on each call.
        if (trigger == RelicEffectTrigger.OnBattleEnd && !SingletonPass<GameDataManager>.instance.stageProgressData.isSpiritIncenseBurnerUsed)
        {
            Debug.Log($"(혼령의 향로) +{goldAmount} 골드 획득");
            SingletonPass<GameDataManager>.instance.AddGold(goldAmount);

            PlayRelicIconEffect();
        }
    }

    private void SelfDestruct()
    {
        if (player != null)
        {
            if (player.RelicMgr != null)
            {
            }
        }
    }
}
