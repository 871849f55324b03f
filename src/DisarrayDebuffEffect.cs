/*
 * Puts value stacks of the Disarray debuff on the player who uses it. Enemy use keeps the
 * BuffEffect default, a plain wait of delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 혼란 디버프 효과 - 랜덤으로 배치
/// </summary>
public class DisarrayDebuffEffect : BuffEffect
{
    protected override string DeckDescKey => "Deck_Apply_Disarray_MySelf";

    public override IEnumerator Execute(Player user, ScrollSO scrollSO)
    {
        var buffStatus = user.StatusMgr.GetDebuffBaseForType(eDebuffType.Disarray);
        user.StatusMgr.AddBuff(buffStatus, value);
        user.PlayPositiveAnim();

        yield return new WaitForSeconds(delay);
    }
}
