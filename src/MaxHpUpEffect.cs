/*
 * Raises saved max HP once when the relic is acquired, then marks itself unavailable.
 */
using UnityEngine;

public class MaxHpUpEffect : BaseRelicEffect
{
	[SerializeField] private int bonusMaxHp;
	/// <summary>
	/// Guards Setup so repeated calls on the same instance do not add the bonus twice.
	/// </summary>
	[SerializeField] private bool isApplied;

	public override RelicEffectUsageScope UsageScope => RelicEffectUsageScope.AcquireOnly;

	public override void Setup(Player player, Sprite sprite, UIRelicEffectVisualUtil visualUtil)
	{
		base.Setup(player, sprite, visualUtil);

		if (isApplied)
			return;

		// Written to the persisted stage progress.
		SingletonPass<GameDataManager>.instance.stageProgressData.saveStats.AddMaxHp(bonusMaxHp);
		SetAvailable(false);
		isApplied = true;
	}
}
