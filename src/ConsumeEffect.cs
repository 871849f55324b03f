/*
 * Makes the acting entity spend its own HP by value. The enemy path scales value by fold first.
 * Both paths then wait delay seconds.
 */
using System.Collections;
using UnityEngine;

// 체력 소모
public class ConsumeEffect : BaseDeckEffect
{
    protected override string DeckDescKey => "Deck_Consume_HP";

    public override IEnumerator Execute(Player user, ScrollSO scrollSO)
    {
        int amount = 0;
        amount = (int)value;
        user.SelfConsumeHP(amount);

        yield return new WaitForSeconds(delay);
    }

    public override IEnumerator Execute(Enemy enemy, ScrollSO scrollSO, float fold = 1)
    {
        // value 3 with fold 1.5 gives 4.5, which Mathf.RoundToInt turns into the even 4.
        int amount = Mathf.RoundToInt(value * fold);
        enemy.ConsumeHP(amount, enemy);

        yield return new WaitForSeconds(delay);
    }
}
