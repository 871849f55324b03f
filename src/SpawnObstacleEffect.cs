/*
 * Both sides spawn obstacles and then wait for the delay: the player through the ScrollSpawner
 * singleton with the raw value, the enemy through its battle system with value scaled by fold and
 * rounded.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 장애물 소환 부적.
/// </summary>
public class SpawnObstacleEffect : BaseDeckEffect
{
    protected override string DeckDescKey => "Deck_Spawn_Obstacle";

    public override IEnumerator Execute(Player user, ScrollSO scrollSO)
    {
        // 1. 빈 상자 생성
        ScrollSpawner.instance.SpawnRandomObstacle(value);

        yield return new WaitForSeconds(delay);
    }

    public override IEnumerator Execute(Enemy enemy, ScrollSO scrollSO, float fold = 1)
    {
        // 1. 빈 상자 생성
        int amount = Mathf.RoundToInt(value * fold);
        enemy.BattleSystem.CreateObstacles(amount);

        yield return new WaitForSeconds(delay);
    }
}
