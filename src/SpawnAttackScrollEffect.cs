/*
 * The player side waits on the scroll spawner to create value random scrolls, limited to the three
 * deck types listed below. The enemy side instead creates value times fold obstacles, rounded,
 * through the battle system, and yields one frame.
 */
using System.Collections;
using UnityEngine;

public class SpawnAttackScrollEffect : BaseDeckEffect
{
    protected override string DeckDescKey => "Deck_Spawn_AttackScroll";

    private readonly eDeckType[] attackTypes = new[]
    {
        eDeckType.Attack,
        eDeckType.AttackDefense,
        eDeckType.AttackDebuff
    };

    public override IEnumerator Execute(Player user, ScrollSO scrollSO)
    {
        yield return user.DeckEffectManager.ScrollSpawner.SpawnRandomScrollsByType(value, attackTypes);
    }

    public override IEnumerator Execute(Enemy enemy, ScrollSO scrollSO, float fold = 1)
    {
        int amount = Mathf.RoundToInt(value * fold);
        enemy.BattleSystem.CreateObstacles(amount);

        yield return null;
    }
}
