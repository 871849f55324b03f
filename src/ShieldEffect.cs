/*
 * Grants shield equal to value plus the extraShield of the first collected scroll that matches the
 * executing ScrollSO and is not yet used. The enemy side computes that amount from the player's
 * collector, scales it by fold and rounds it before shielding the enemy.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

public class ShieldEffect : BaseDeckEffect
{
    protected override string DeckDescKey => "Deck_Shield";

    public override IEnumerator Execute(Player user, ScrollSO scrollSO)
    {
        int shieldAmount = GetShieldAmount(user, scrollSO);

        user.AddShield(shieldAmount);

        yield return new WaitForSeconds(delay);
    }
    public override IEnumerator Execute(Enemy enemy, ScrollSO scrollSO, float fold = 1)
    {
        // The bonus is looked up in the player's collected scrolls even though the enemy receives
        // the shield.
        int shieldAmount = GetShieldAmount(enemy.BattleSystem.Player, scrollSO);
        shieldAmount = Mathf.RoundToInt(shieldAmount * fold);

        enemy.AddShield(shieldAmount); // 기본 실드 효과 적용

        yield return new WaitForSeconds(delay);
    }

    /// <summary>
    /// Virtual so subclasses can replace the whole formula, bonus included.
    /// </summary>
    public virtual int GetShieldAmount(Player user, ScrollSO scrollSO)
    {
        int bonusShield = GetBonusShield(user, scrollSO);

        return value + bonusShield;
    }

    protected int GetBonusShield(Player user, ScrollSO scrollSO)
    {
        int bonusShield = 0;

        // 누적 실드 보정
        var target = user.ScrollCollector.CollectedScrolls
            .FirstOrDefault(s => s.scrollSO == scrollSO && !s.isUsed);

        if (target != null)
        {
            bonusShield = target.extraShield;
        }

        return bonusShield;
    }
}
