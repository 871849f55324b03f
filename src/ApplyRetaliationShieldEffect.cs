/*
 * Adds value stacks of the Retribution buff to the caster. On the enemy side the amount is scaled
 * by fold and rounded.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;

/// <summary>
/// 보호막 반격 버프 부여
/// </summary>
public class ApplyRetaliationShieldEffect : BuffEffect
{
    protected override string DeckDescKey => "Deck_RetaliationShield";

    public override IEnumerator Execute(Player user, ScrollSO scrollSO)
    {
        var buffStatus = user.StatusMgr.GetBuffBaseForType(eBuffType.Retribution);
        user.StatusMgr.AddBuff(buffStatus, value);
        user.PlayPositiveAnim(this);
        // Yields a single frame instead of waiting delay, so the next effect follows almost at
        // once.
        yield return null;
    }

    public override IEnumerator Execute(Enemy enemy, ScrollSO scrollSO, float fold = 1.0F)
    {
        var buffValue = Mathf.RoundToInt(this.value * fold);
        var buffStatus = enemy.StatusMgr.GetBuffBaseForType(eBuffType.Retribution);
        enemy.StatusMgr.AddBuff(buffStatus, buffValue);
        yield return null;
    }
}
