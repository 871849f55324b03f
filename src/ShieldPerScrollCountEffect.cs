/*
 * Shield that grows with scroll collection. The player gets TotalCollectCount times value plus a
 * flat shieldValue, which replaces the parent's bonus lookup. The enemy uses the count of its own
 * collected scrolls when it has a collector, and the player's formula otherwise; either result is
 * scaled by fold and rounded.
 */
using System.Collections;
using I2.Loc;
using UnityEngine;

public class ShieldPerScrollCountEffect : ShieldEffect
{
    [SerializeField] protected int shieldValue;

    protected override string DeckDescKey => "Deck_ShieldPerScrollCount";

    /// <summary>
    /// Placeholders are shieldValue first, then value.
    /// </summary>
    protected override string description => string.Format(LocalizationManager.GetTranslation("DeckDesc/" + DeckDescKey), shieldValue, value);

    public override IEnumerator Execute(Player user, ScrollSO scrollSO)
    {
        int shieldAmount = GetShieldAmount(user, scrollSO);
        user.AddShield(shieldAmount);

        yield return new WaitForSeconds(delay);
    }

    public override IEnumerator Execute(Enemy enemy, ScrollSO scrollSO, float fold = 1)
    {
        int shieldAmount;

        if (enemy.ScrollCollector != null)
        {
            // 4 collected, value 2, shieldValue 3, fold 1.5: (8+3)*1.5 is 16.5, which rounds half
            // to even to 16.
            shieldAmount = Mathf.RoundToInt((enemy.ScrollCollector.CollectedScrolls.Count * value + shieldValue) * fold);
        }
        else
        {
            shieldAmount = Mathf.RoundToInt(GetShieldAmount(enemy.BattleSystem.Player, scrollSO) * fold);
        }

        enemy.AddShield(shieldAmount);

        yield return new WaitForSeconds(delay);
    }

    public override int GetShieldAmount(Player user, ScrollSO scrollSO)
    {      
        return user.ScrollCollector.TotalCollectCount * value + shieldValue;
    }
}
