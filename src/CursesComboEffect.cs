/*
 * Asks a scroll spawner to spawn the combo count minus two, showing that same value as
 * DisplayValue. Init sets value from whatever combo count it is given, so 4 gives 2. Execute
 * removes the status handler before making the request.
 */
using System.Collections;
using I2.Loc;
using UnityEngine;

public class CursesComboEffect : BaseDeckEffect, IComboEffect
{
	private Entity owner;
	private ScrollSO scrollSO;
	
	public int MinComboCount => 3;
	public event System.Action<int> OnChangedDisplayValue;
	public int DisplayValue { get; set; } = -1;

	public void Init(Entity entity, ScrollSO scrollSO, int comboCount)
	{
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

		// The player's request goes through its DeckEffectManager's spawner, while an enemy's goes
		// through its BattleSystem's spawner.
		player.DeckEffectManager.ScrollSpawner.RequestSpawn(value);
		yield return new WaitForSeconds(delay);
	}

	public override IEnumerator Execute(Enemy enemy, ScrollSO scrollSO, float fold = 1.0f)
	{
		enemy.OnStatusChanged -= ComputeValue;

		enemy.BattleSystem.ScrollSpawner.RequestSpawn(value);
		yield return null;
	}
}
