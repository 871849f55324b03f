/*
 * The player side waits for value random scrolls restricted to the Shield and AttackDefense types.
 * The enemy side creates value times fold obstacles, rounded, and yields a single frame.
 */
using System.Collections;
using UnityEngine;

public class SpawnShieldScrollEffect : BaseDeckEffect
{
    protected override string DeckDescKey => "Deck_Spawn_ShieldScroll";

    private readonly eDeckType[] shieldTypes = new[]
    {
        eDeckType.Shield,
        eDeckType.AttackDefense
    };

    public override IEnumerator Execute(Player user, ScrollSO scrollSO)
    {
        yield return user.DeckEffectManager.ScrollSpawner.SpawnRandomScrollsByType(value, shieldTypes);
    }

    public override IEnumerator Execute(Enemy enemy, ScrollSO scrollSO, float fold = 1)
    {
        int amount = Mathf.RoundToInt(value * fold);
        enemy.BattleSystem.CreateObstacles(amount);

        yield return null;
    }
}
