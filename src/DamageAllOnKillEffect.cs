/*
 * Relic effect that damages all enemies whenever any registered enemy dies. Setup registers the
 * enemies already alive and subscribes to the static Enemy.OnEnemyInstantiated event to register
 * later ones; each registration hooks the enemy's OnDeadHandler. A death plays the icon effect and
 * starts a coroutine on the player that waits delay seconds, then deals damageAmount to all
 * enemies. Cleanup undoes the static subscription and every per-enemy hook.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class DamageAllOnKillEffect : BaseRelicEffect
{
    [SerializeField]
    private int damageAmount;
    [SerializeField]
    private GameObject hitEffectPrefab;

    /// <summary>
    /// Tracks hooked enemies so one enemy is never hooked twice and Cleanup can unhook all of them.
    /// </summary>
    private List<Enemy> registeredEnemies = new List<Enemy>();
    private float delay = 0.2f;

    public override void Setup(Player player, Sprite sprite, UIRelicEffectVisualUtil visualUtil)
    {
        base.Setup(player, sprite, visualUtil);

        if (this.player == null) return;

        // 1. 현재 존재하는 모든 적에 대해 즉시 리스너 등록
        foreach (var enemy in this.player.BattleSystem.AliveEnemies)
        {
            RegisterEnemy(enemy);
        }

        // 2. 글로벌 이벤트 구독
        Enemy.OnEnemyInstantiated += RegisterEnemy;
    }

    public override void Cleanup()
    {
        base.Cleanup();

        Enemy.OnEnemyInstantiated -= RegisterEnemy;

        foreach (var enemy in registeredEnemies)
        {
            if (enemy != null)
            {
                enemy.OnDeadHandler -= OnAnEnemyDied;
            }
        }
        registeredEnemies.Clear();
    }

    private void RegisterEnemy(Enemy enemy)
    {
        if (enemy != null && !registeredEnemies.Contains(enemy))
        {
            enemy.OnDeadHandler += OnAnEnemyDied;
            registeredEnemies.Add(enemy);
        }
    }

    private void OnAnEnemyDied()
    {
        PlayRelicIconEffect();

        if (GetPlayer() != null)
        {
            GetPlayer().StartCoroutine(DealDamageAfterFrame());
        }
    }

    private IEnumerator DealDamageAfterFrame()
    {
        yield return new WaitForSeconds(delay);

        RandomEnemyDamage.DealDamageToAllEnemies(player, damageAmount, hitEffectPrefab);
    }
}
