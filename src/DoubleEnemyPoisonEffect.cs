/*
 * Calls DoublePoisonDamage on targets chosen by the serialized targetType on the player path:
 * either the first alive enemy or every alive enemy. The enemy path ignores targetType and targets
 * the player, repeating the call a number of times derived from fold.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class DoubleEnemyPoisonEffect : BaseDeckEffect
{
    [SerializeField]
    private TargetType targetType;

    protected override string DeckDescKey
    {
        get
        {
            switch (targetType)
            {
                case TargetType.SingleEnemy:
                    return "Deck_Double_Enemy_Poison";

                case TargetType.AllEnemies:
                    return "Deck_Double_AllEnemies_Poison";
            }

            // Any other targetType falls back to the single-enemy key.
            return "Deck_Double_Enemy_Poison";
        }
    }

    public override IEnumerator Execute(Player user, ScrollSO scrollSO)
    {
        var aliveEnemies = user.BattleSystem.AliveEnemies;
        // With no alive enemies the coroutine ends at once, skipping the animation and the delay.
        if (aliveEnemies.Count == 0)
            yield break;

        switch (targetType)
        {
            case TargetType.SingleEnemy:
                user.DoublePoisonDamage(aliveEnemies[0]);
                break;

            case TargetType.AllEnemies:
                foreach (var enemy in aliveEnemies)
                {
                    user.DoublePoisonDamage(enemy);
                }
                break;
        }

        user.PlayPositiveAnim();
        yield return new WaitForSeconds(delay);
    }

    public override IEnumerator Execute(Enemy enemy, ScrollSO scrollSO, float fold = 1)
    {
        // fold 2 gives two calls and fold 1.4 gives one. fold 0.4 rounds to 0, so nothing happens.
        var multiplier = Mathf.RoundToInt(1 * fold);

        for (int i = 0; i < multiplier; i++)
        {
            enemy.DoublePoisonDamage(enemy.BattleSystem.Player);
        }

        yield return new WaitForSeconds(delay);
    }
}
