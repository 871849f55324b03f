/*
 * Adds the entity's current shield on top of itself, which doubles it for the player. Zero or
 * negative shield adds nothing.
 */
using System.Collections;
using UnityEngine;

public class DoubleCurrentShieldEffect : BaseDeckEffect
{
    protected override string DeckDescKey => "Deck_DoubleCurrentShield";

    public override IEnumerator Execute(Player user, ScrollSO scrollSO)
    {
        var shield = user.ShieldPoint;

        if (shield > 0)
            user.AddShield(shield);


        yield return new WaitForSeconds(delay);
    }

    public override IEnumerator Execute(Enemy enemy, ScrollSO scrollSO, float fold = 1)
    {
        var shield = enemy.ShieldPoint;

        // The enemy adds its shield scaled by fold. For example, shield 6 and fold 1.5 add 9, for
        // 15 in total.
        shield = Mathf.RoundToInt(shield * fold);

        if (shield > 0)
            enemy.AddShield(shield);

        yield return new WaitForSeconds(delay);
    }
}
