/*
 * Spends HP equal to the number of the player's collected scrolls times value, on both paths.
 */
using System.Collections;
using UnityEngine;

// 체력 소모
public class HpPerScrollCountEffect : ConsumeEffect
{
    protected override string DeckDescKey => "Deck_ConsumePerscrollCount";

    public override IEnumerator Execute(Player user, ScrollSO scrollSO)
    {
        int amount = 0;
        // 4 collected scrolls and value 3 spend 12 HP. No scrolls gives an amount of 0.
        amount = user.ScrollCollector.CollectedScrolls.Count * (int)value;
        user.SelfConsumeHP(amount);

        yield return new WaitForSeconds(delay);
    }

    public override IEnumerator Execute(Enemy enemy, ScrollSO scrollSO, float fold = 1)
    {
        int val = Mathf.RoundToInt(value * fold);
        int amount = 0;
        // The enemy counts the player's scrolls and applies fold to the per-scroll amount first.
        // Value 3, fold 2 and 4 scrolls give 24.
        amount = enemy.BattleSystem.Player.ScrollCollector.CollectedScrolls.Count * (int)val;
        enemy.ConsumeHP(amount);

        yield return new WaitForSeconds(delay);
    }
}
