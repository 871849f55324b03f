/*
 * The player side waits for value random scrolls with no type filter passed. The enemy side
 * creates value times fold obstacles, rounded, and yields one frame.
 */
using System.Collections;
using UnityEngine;

public class SpawnRandomScrollEffect : BaseDeckEffect
{
    protected override string DeckDescKey => "Deck_Spawn_Random_Scroll_All";

    public override IEnumerator Execute(Player user, ScrollSO scrollSO)
    {
        yield return user.DeckEffectManager.ScrollSpawner.SpawnRandomScrollsByType(value);
    }

    public override IEnumerator Execute(Enemy enemy, ScrollSO scrollSO, float fold = 1)
    {
        int amount = Mathf.RoundToInt(value * fold);
        enemy.BattleSystem.CreateObstacles(amount);

        yield return null;
    }
}
