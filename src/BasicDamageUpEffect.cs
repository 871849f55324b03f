/*
 * Adds a fixed bonus to attack damage and plays the relic icon on each call.
 */
using UnityEngine;

public class BasicDamageUpEffect : BaseRelicEffect
{
	[SerializeField] private int bonusDamage = 3;

	public int BonusDamage => bonusDamage;

	public int ModifyAttack(int damage)
	{
		PlayRelicIconEffect();
		// With the default bonus of 3, damage 10 returns 13.
		return damage + bonusDamage;
	}
}
