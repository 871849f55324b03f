/*
 * Relic effect whose ApplyEffect hook poisons every living enemy once, with baseAmount first
 * passed through the relic manager's ModifyDebuffValue for Poison.
 */
using System.Collections.Generic;
using UnityEngine;

public class ApplyPoisonToAllOnFirstTurnEffect : BaseStartBattleEffect
{
    [SerializeField]
    private int baseAmount;

    protected override void ApplyEffect()
    {
        int totalAmount = baseAmount;
        List<Enemy> aliveEnemies = player.BattleSystem.AliveEnemies;
        // With no living enemies it returns before the icon effect plays.
        if (aliveEnemies.Count == 0) return;

        totalAmount = player.RelicMgr.ModifyDebuffValue(eDebuffType.Poison, totalAmount);
        foreach (var enemy in aliveEnemies)
        {
            enemy.ApplyPoisonDamage(totalAmount);
        }

        PlayRelicIconEffect();
    }
}
