using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 1턴간 상대방에게 보호막 추가 불가 디버프
/// </summary>
public class AddShieldBlockEffect : BuffEffect
{
    protected override string DeckDescKey => "Deck_NoShieldThisTurn";

    public override IEnumerator Execute(Player user, ScrollSO scrollSO)
    {
        var cur = user.StatusMgr.GetDebuffBaseForType(eDebuffType.ShieldBlock);
        // Always one stack, whatever value is.
        user.StatusMgr.AddBuff(cur, 1);
        user.PlayPositiveAnim();
        yield return new WaitForSeconds(delay);
    }

    public override IEnumerator Execute(Enemy enemy, ScrollSO scrollSO, float fold = 1.0F)
    {
        // With fold below 0.5 this rounds to zero stacks.
        var buffValue = Mathf.RoundToInt(1 * fold);
        var curBuffBase = enemy.StatusMgr.GetDebuffBaseForType(eDebuffType.ShieldBlock);
        enemy.StatusMgr.AddBuff(curBuffBase, buffValue);

        yield return new WaitForSeconds(delay);
    }
}
