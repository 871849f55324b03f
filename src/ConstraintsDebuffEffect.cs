/*
 * Puts value stacks of the Constraints debuff on the player who uses it. Enemies use the
 * BuffEffect default, which only waits delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 구속 디버프 효과
/// </summary>
public class ConstraintsDebuffEffect : BuffEffect
{
    protected override string DeckDescKey => "Deck_Apply_Constraints_MySelf";

    public override IEnumerator Execute(Player user, ScrollSO scrollSO)
    {
        var buff = user.StatusMgr.GetDebuffBaseForType(eDebuffType.Constraints);
        user.StatusMgr.AddBuff(buff, value);
        user.PlayPositiveAnim();

        yield return new WaitForSeconds(delay);
    }
}
