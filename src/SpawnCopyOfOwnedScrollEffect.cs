using System.Collections;
using UnityEngine;

/// <summary>
/// The player side waits for the spawner to create value copies of scrolls from the player's deck.
/// The enemy side creates value times fold obstacles, rounded, and then waits for the delay.
/// </summary>
public class SpawnCopyOfOwnedScrollEffect : BaseDeckEffect
{
    protected override string DeckDescKey => "Deck_Spawn_Copy_Owned_Scroll";

    public override IEnumerator Execute(Player user, ScrollSO scrollSO)
    {
        yield return user.DeckEffectManager.ScrollSpawner.SpawnCopiesOfPlayerDeckScrolls(value);
    }

    public override IEnumerator Execute(Enemy enemy, ScrollSO scrollSO, float fold = 1)
    {
        int amount = Mathf.RoundToInt(value * fold);
        enemy.BattleSystem.CreateObstacles(amount);

        yield return new WaitForSeconds(delay);
    }
}
