// HealOnShopVisitEffect.cs
using UnityEngine;

/// <summary>
/// On a shop visit, heals the saved HP stats by healAmount rather than a live player.
/// </summary>
public class HealOnShopVisitEffect : BaseRelicEffect
{
    [SerializeField] private int healAmount = 15;

    public override RelicEffectUsageScope UsageScope => RelicEffectUsageScope.ShopOnly;

    public override void Trigger(RelicEffectTrigger trigger, Entity target)
    {
        if (trigger != RelicEffectTrigger.OnShopVisit)
            return;

        // Writes to the persisted stage progress.
        SingletonPass<GameDataManager>.instance.stageProgressData.saveStats.AddCurrentHp(healAmount);

		// The HP display is told to refresh because the change goes through saved stats, not a
		// player object.
		InfoUIEventDispatcher.NotifyHpChanged();

		PlayRelicIconEffect();
    }
}
