using UnityEngine;

/// <summary>
/// Direct damage from relics and delayed attacks: the player hits living enemies of its battle
/// without a projectile, each hit showing the given effect on the enemy.
/// </summary>
public static class RandomEnemyDamage
{
    public static void DealDamageToAllEnemies(Player player, int damage, GameObject hitEffect)
    {
        // AliveEnemies is a fresh list, so enemies dying from these hits do not disturb the loop.
        foreach (Enemy enemy in player.BattleSystem.AliveEnemies)
        {
            Hit(player, enemy, damage, hitEffect);
        }
    }

    /// <summary>
    /// Each of count hits picks a random enemy still alive, so one enemy can be hit more than once.
    /// </summary>
    public static void DealRandomEnemyDamage(Player player, int damage, GameObject hitEffect, int count)
    {
        for (int i = 0; i < count; i++)
        {
            var aliveEnemies = player.BattleSystem.AliveEnemies;
            if (aliveEnemies.Count == 0) return;

            Hit(player, aliveEnemies[Random.Range(0, aliveEnemies.Count)], damage, hitEffect);
        }
    }

    private static void Hit(Player player, Enemy enemy, int damage, GameObject hitEffect)
    {
        if (hitEffect != null)
            enemy.PlayEffect(hitEffect);
        enemy.TakeDamage(damage, player);
    }
}
