/*
 * Adds a fixed amount to the player's critical chance during Setup.
 */
using UnityEngine;

public class IncreaseCritChanceEffect : BaseRelicEffect
{
	[SerializeField] private int value;
	public override void Setup(Player player, Sprite sprite, UIRelicEffectVisualUtil visualUtil)
	{
		base.Setup(player, sprite, visualUtil);
		// Applied again on each Setup call.
		player.AddCriticalChance(value);
	}
}
