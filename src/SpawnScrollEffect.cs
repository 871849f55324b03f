/*
 * The player side requests value scrolls from the spawner without yielding on that call, then
 * waits for the delay. The enemy side creates value times fold obstacles, rounded, before the same
 * wait.
 */
using System.Collections;
using UnityEngine;

public class SpawnScrollEffect : BaseDeckEffect
{
    protected override string DeckDescKey => "Deck_Spawn_Scroll";

    public override IEnumerator Execute(Player user, ScrollSO scrollSO)
    {
        user.DeckEffectManager.ScrollSpawner.RequestSpawn(value);

        yield return new WaitForSeconds(delay);
    }

    public override IEnumerator Execute(Enemy enemy, ScrollSO scrollSO, float fold = 1)
    {
        int amount = Mathf.RoundToInt(value * fold);
        enemy.BattleSystem.CreateObstacles(amount);

        yield return new WaitForSeconds(delay);
    }
}
