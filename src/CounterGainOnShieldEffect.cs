/*
 * Adds value stacks of the CounterGainOnShield buff to the caster. On the enemy side the amount is
 * scaled by fold and rounded.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 보호막 획득 시 반격 버프 부여
/// </summary>
public class CounterGainOnShieldEffect : BuffEffect
{
    protected override string DeckDescKey => "Deck_CounterGainOnShield";

    public override IEnumerator Execute(Player user, ScrollSO scrollSO)
    {
        var cur = user.StatusMgr.GetBuffBaseForType(eBuffType.CounterGainOnShield);

        // The buff is skipped when no base is found for the type, but the animation and the wait
        // still happen.
        if (cur != null)
        {
            user.StatusMgr.AddBuff(cur, value);
        }
        
        // Passes this effect to the animation call.
        user.PlayPositiveAnim(this);
        yield return new WaitForSeconds(delay);
    }

    public override IEnumerator Execute(Enemy enemy, ScrollSO scrollSO, float fold = 1.0F)
    {
        var buffValue = Mathf.RoundToInt(this.value * fold);
        var curBuffBase = enemy.StatusMgr.GetBuffBaseForType(eBuffType.CounterGainOnShield);

        if (curBuffBase != null)
        {
            enemy.StatusMgr.AddBuff(curBuffBase, buffValue);
        }
        yield return new WaitForSeconds(delay);
    }
}
