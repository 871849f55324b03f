/*
 * Requests a scroll spawn of _baseValue each time a registered enemy dies. It registers the
 * enemies alive at Setup and any enemy instantiated later.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpawnScrollOnKill : BaseRelicEffect
{
	[SerializeField] private int _baseValue;

	/// <summary>
	/// Kept so Cleanup can unhook every death handler.
	/// </summary>
	private List<Enemy> registeredEnemies = new();

	public override void Setup(Player player, Sprite sprite, UIRelicEffectVisualUtil visualUtil)
	{
		base.Setup(player, sprite, visualUtil);
		foreach (var enemy in this.player.BattleSystem.AliveEnemies)
		{
			RegisterEnemy(enemy);
		}

		Enemy.OnEnemyInstantiated += RegisterEnemy;
	}

	private void RegisterEnemy(Entity entity)
	{
		// Entities that are not enemies are ignored.
		if (entity is not Enemy enemy) return;

		enemy.OnDeadHandler += OnEnemyDead;
		registeredEnemies.Add(enemy);
	}

	private void OnEnemyDead()
	{
		PlayRelicIconEffect();
		player.DeckEffectManager.ScrollSpawner.RequestSpawn(_baseValue);

		// The death event carries no enemy, so the handler unhooks and removes the first
		// registered enemy that reports dead, one per call.
		var deadEnemy = registeredEnemies.Find(e => e != null && e.IsDead);
		if (deadEnemy != null)
		{
			deadEnemy.OnDeadHandler -= OnEnemyDead;
			registeredEnemies.Remove(deadEnemy);
		}
	}

	public override void Cleanup()
	{
		// Unhooks the static instantiation event; this must match the subscription in Setup.
		Enemy.OnEnemyInstantiated -= RegisterEnemy;

		foreach (var enemy in registeredEnemies)
		{
			if (enemy != null)
				enemy.OnDeadHandler -= OnEnemyDead;
		}

		registeredEnemies.Clear();
	}
}
