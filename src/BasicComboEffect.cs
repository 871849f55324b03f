/*
 * Turns a combo of three or more into an attack whose previewed damage follows the owner's status.
 * Init stores the owner and scroll, sets value, subscribes ComputeValue to OnStatusChanged and
 * computes once. Each status change then recomputes DisplayValue and raises OnChangedDisplayValue,
 * and Execute unsubscribes before handing off to the base attack.
 */
using System.Collections;
using I2.Loc;
using UnityEngine;

public class BasicComboEffect : AttackEffect,  IComboEffect
{
	private Entity owner;
	private ScrollSO scrollSO;

	protected override string DeckDescKey => "Deck_BasicCombo";

	public int MinComboCount => 3;
	public event System.Action<int> OnChangedDisplayValue;
	public int DisplayValue { get; set; } = -1;

	public void Init(Entity entity, ScrollSO scrollSO, int comboCount)
	{
		// Below three nothing is stored or subscribed, so DisplayValue stays -1 and owner stays
		// null.
		if (comboCount < MinComboCount) return;

		owner = entity;
		this.scrollSO = scrollSO;
		// A combo of 3 gives value 1, and a combo of 5 gives 3.
		value = comboCount - 2;

		entity.OnStatusChanged += ComputeValue;

		ComputeValue();
	}

	public void ComputeValue()
	{
		var attackDamage = 0;
		if (owner is Player player)
			attackDamage = GetDamageAmount(player, scrollSO);
		else if (owner is Enemy enemy)
			attackDamage = GetDamageAmount(enemy, scrollSO);

		// Runs the raw scroll damage through the owner's attack modifiers with a null target
		// argument, so the preview covers only the attacker's side.
		attackDamage = owner.ComputeAttackDamage(null, attackDamage);

		DisplayValue = attackDamage;

		OnChangedDisplayValue?.Invoke(DisplayValue);
	}
	
	public override IEnumerator Execute(Player player, ScrollSO scrollSO)
	{
		// Unsubscribing first stops status changes during or after the attack from firing
		// ComputeValue again.
		player.OnStatusChanged -= ComputeValue;

		yield return base.Execute(player, scrollSO);
	}

	public override IEnumerator Execute(Enemy enemy, ScrollSO scrollSO, float fold = 1.0f)
	{
		enemy.OnStatusChanged -= ComputeValue;

		return base.Execute(enemy, scrollSO, fold);
	}
}
