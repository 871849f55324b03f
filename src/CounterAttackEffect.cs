/*
 * Adds value stacks of the Counter buff to the caster, scaled by fold and rounded for enemies. It
 * then defers to BuffEffect.Execute, which plays the player's positive animation and waits delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 반격 효과 - 들어오는 공격의 n% 만큼 반격
/// </summary>
public class CounterAttackEffect : BuffEffect
{
    protected override string DeckDescKey => "Deck_Add_CounterAttack";
    public override IEnumerator Execute(Player user, ScrollSO scrollSO)
    {
        int amount = value;
        var curBuffBase = user.StatusMgr.GetBuffBaseForType(eBuffType.Counter);
        user.StatusMgr.AddBuff(curBuffBase, value);

        yield return base.Execute(user, scrollSO);

    }

    public override IEnumerator Execute(Enemy enemy, ScrollSO scrollSO, float fold = 1.0F)
    {
        var buffValue = Mathf.RoundToInt(this.value * fold);
        var curBuffBase = enemy.StatusMgr.GetBuffBaseForType(eBuffType.Counter);

        enemy.StatusMgr.AddBuff(curBuffBase, buffValue);
        // Fold is only forwarded here; the base enemy path just waits delay.
        yield return base.Execute(enemy, scrollSO, fold);
    }
}
