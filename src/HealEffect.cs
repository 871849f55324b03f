/*
 * Heals the acting entity by value. The enemy path scales value by fold and rounds, e.g. value 5
 * with fold 1.5 gives 7.5, which rounds to 8.
 */
using System.Collections;
using UnityEngine;

// 체력 회복
public class HealEffect : BaseDeckEffect
{
    protected override string DeckDescKey => "Deck_Heal"; 

    public override IEnumerator Execute(Player user, ScrollSO scrollSO)
    {
        user.Heal(user, (int)value);

        yield return new WaitForSeconds(delay);
    }

    public override IEnumerator Execute(Enemy enemy, ScrollSO scrollSO, float fold = 1)
    {
        int val = Mathf.RoundToInt(value * fold);
        enemy.Heal(enemy, val);

        yield return new WaitForSeconds(delay);
    }
}
