/*
 * Gives the caster value stacks of the Pierce buff. There is no enemy override, so enemy use falls
 * back to the base wait of half a second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;

/// <summary>
/// 다음 공격 관통 버프, 저주스펠의 반대 효과
/// </summary>
public class ApplyNextAttackPiercingEffect : BaseDeckEffect
{
    protected override string DeckDescKey => "Deck_PierceNextAttacks";

    public override IEnumerator Execute(Player user, ScrollSO scrollSO)
    {
        var buffStatus = user.StatusMgr.GetBuffBaseForType(eBuffType.Pierce);
        user.StatusMgr.AddBuff(buffStatus, value);
        user.PlayPositiveAnim(this);
        yield return null;
    }
}
