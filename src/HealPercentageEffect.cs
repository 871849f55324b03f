/*
 * Heals a percentage of the entity's MaxHp, where the percentage is value passed through
 * AbyssLevelManager.RestSiteHeal. The enemy path scales value by fold before that call.
 */
using System.Collections;
using UnityEngine;

// 체력 회복
public class HealPercentageEffect : BaseDeckEffect
{
    protected override string DeckDescKey => "Deck_HealPercentage";

    public override IEnumerator Execute(Player user, ScrollSO scrollSO)
    {
        // 보상비 증가
        var healValue = _GDM.AbyssLevelManager.RestSiteHeal(value);

        // With MaxHp 80 and a percentage of 25, heals 80 * 25 * 0.01 = 20.
        var heal = System.Convert.ToInt32(user.Stats.MaxHp * healValue * 0.01f);
        user.Heal(user, heal);

        yield return new WaitForSeconds(delay);
    }

    public override IEnumerator Execute(Enemy enemy, ScrollSO scrollSO, float fold = 1)
    {
        int val = Mathf.RoundToInt(value * fold);
        val = _GDM.AbyssLevelManager.RestSiteHeal(val);

        var heal = System.Convert.ToInt32(enemy.Stats.MaxHp * val * 0.01f);
        enemy.Heal(enemy, heal);

        yield return new WaitForSeconds(delay);
    }
}
