/*
 * Clears the shield of whichever side runs the effect, player or enemy, then waits for the
 * inherited delay; value and animation play no part.
 */
using System.Collections;
using UnityEngine;

public class RemoveShieldSelfEffect : BaseDeckEffect
{
    protected override string DeckDescKey => "Deck_RemoveAllShield";

    public override IEnumerator Execute(Player user, ScrollSO scrollSO)
    {
        user.DeleteShield();

        yield return new WaitForSeconds(delay);
    }

    public override IEnumerator Execute(Enemy enemy, ScrollSO scrollSO, float fold = 1)
    {
        enemy.DeleteShield();

        yield return new WaitForSeconds(delay);
    }
}
