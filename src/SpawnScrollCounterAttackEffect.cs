/*
 * Every threshold scroll spawns, hits one random enemy for damage and shows a hit effect.
 */
using UnityEngine;

public class SpawnScrollCounterAttackEffect : BaseSpawnScrollThresholdEffect
{
    [SerializeField] private int damage;
    [SerializeField] private GameObject hitEffectPrefab;

    protected override void TriggerEffect()
    {
        // The base class has already reset the count, so a trigger with no enemies left is spent
        // without any hit or icon.
        if (player.BattleSystem.AliveEnemies.Count == 0)
            return;

        RandomEnemyDamage.DealRandomEnemyDamage(player, damage, hitEffectPrefab, 1);
        base.TriggerEffect();
    }
}
