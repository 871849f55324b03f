/*
 * Converts power into shield at value shield per power point. Shield is added only when the
 * product is positive, so zero or negative power gives none. The enemy side also multiplies by
 * fold and rounds: power 3, value 2, fold 1.25 gives 7.5, which rounds to 8.
 */
using System.Collections;
using UnityEngine;

public class StrengthToShieldEffect : BaseDeckEffect
{
    protected override string DeckDescKey => "Deck_StrengthToShield";

    public override IEnumerator Execute(Player user, ScrollSO scrollSO)
    {
        int strengthMultiplier = value;
        int totalStrength = user.PowerPoint;
        int shieldAmount = totalStrength * strengthMultiplier;

        if (shieldAmount > 0)
        {
            user.AddShield(shieldAmount);
        }

        // The animation plays even when no shield was added.
        user.PlayPositiveAnim(null);
        yield return new WaitForSeconds(delay);
    }

    public override IEnumerator Execute(Enemy enemy, ScrollSO scrollSO, float fold = 1)
    {
        int strengthMultiplier = value;
        int totalStrength = enemy.PowerPoint;
        int shieldAmount = Mathf.RoundToInt(totalStrength * strengthMultiplier * fold);

        if (shieldAmount > 0)
        {
            enemy.AddShield(shieldAmount);
        }

        yield return new WaitForSeconds(delay);
    }
}
