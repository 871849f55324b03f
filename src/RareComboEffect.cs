/*
 * Applies Fainting for the combo count minus two to the other side: every alive enemy when the
 * player uses it, or the player when an enemy does. Init subscribes ComputeValue to the owner's
 * status changes and shows the value at once. Execute removes that subscription before applying
 * the debuff.
 */
using System.Collections;
using I2.Loc;
using UnityEngine;

public class RareComboEffect : BaseDeckEffect, IComboEffect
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
		// A combo of 5 gives value 3.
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

		var enemies = player.BattleSystem.AliveEnemies;
		foreach (var monster in enemies)
		{
			// Each monster's own StatusMgr supplies the debuff object, which is then passed to
			// that monster's AddBuff.
			var debuff = monster.StatusMgr.GetDebuffBaseForType(eDebuffType.Fainting);
			monster.StatusMgr.AddBuff(debuff, value);
		}

		// The player waits delay seconds after all enemies are hit, while the enemy side waits one
		// frame.
		yield return new WaitForSeconds(delay);
	}

	public override IEnumerator Execute(Enemy enemy, ScrollSO scrollSO, float fold = 1.0f)
	{
		enemy.OnStatusChanged -= ComputeValue;

		var player = enemy.BattleSystem.Player;
		var debuff = player.StatusMgr.GetDebuffBaseForType(eDebuffType.Fainting);
		player.StatusMgr.AddBuff(debuff, value);
		
		yield return null;
	}
}
