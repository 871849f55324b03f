/*
 * Applies Bleeding to a living enemy each time the player deals HP damage to it. The handler is
 * hooked onto the player's damage event in Setup and unhooked in Cleanup.
 */
using UnityEngine;

public class ApplyBleedOnHpDamageEffect : BaseRelicEffect
{
	[SerializeField] private int debuffAmount = 1;

	public override void Setup(Player player, Sprite sprite, UIRelicEffectVisualUtil visualUtil)
	{
		base.Setup(player, sprite, visualUtil);

		if (player != null)
		{
			player.OnDealtHpDamageToTarget += OnPlayerDealtHpDamage;
		}
	}

	public override void Cleanup()
	{
		base.Cleanup();

		if (player != null)
		{
			player.OnDealtHpDamageToTarget -= OnPlayerDealtHpDamage;
		}
	}

	private void OnPlayerDealtHpDamage(Entity target, int hpDamage)
	{
		// Targets that are not enemies, and enemies already dead, are skipped.
		if (target is not Enemy enemy || enemy.IsDead)
			return;

		var debuff = enemy.StatusMgr.GetDebuffBaseForType(eDebuffType.Bleeding);
		if (debuff != null)
		{
			enemy.StatusMgr.AddBuff(debuff, debuffAmount, player);
		}

		// The icon plays even when no Bleeding base was found for this enemy.
		PlayRelicIconEffect();
	}
}
