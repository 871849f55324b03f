/*
 * Heals the owner by the combo count minus two once the combo reaches three. Init wires
 * ComputeValue to the owner's OnStatusChanged. The displayed number is just value, so a recompute
 * re-raises the same number. Execute detaches the handler and then heals.
 */
using System.Collections;
using I2.Loc;
using UnityEngine;

public class CommonComboEffect : BaseDeckEffect, IComboEffect
{
	private Entity owner;
	private ScrollSO scrollSO;

	protected override string DeckDescKey => "Deck_CommonCombo";
	
	public int MinComboCount => 3;
	public event System.Action<int> OnChangedDisplayValue;
	public int DisplayValue { get; set; } = -1;

	public void Init(Entity entity, ScrollSO scrollSO, int comboCount)
	{
		// Below three nothing is set or subscribed, so DisplayValue keeps -1.
		if (comboCount < MinComboCount) return;

		owner = entity;
		this.scrollSO = scrollSO;
		value = comboCount - 2;

		entity.OnStatusChanged += ComputeValue;

		ComputeValue();
	}

	public void ComputeValue()
	{
		DisplayValue = value;
		OnChangedDisplayValue?.Invoke(DisplayValue);
	}
	
	public override IEnumerator Execute(Player player, ScrollSO scrollSO)
	{
		player.OnStatusChanged -= ComputeValue;

		// The player heals itself and then waits delay seconds, while the enemy version resumes
		// after one frame.
		player.Heal(player, value);
		yield return new WaitForSeconds(delay);
	}

	public override IEnumerator Execute(Enemy enemy, ScrollSO scrollSO, float fold = 1.0f)
	{
		enemy.OnStatusChanged -= ComputeValue;

		enemy.Heal(enemy, value);
		yield return null;
	}
}
