/*
 * Adds value stacks of the Avoidance buff to the caster, and plays the positive animation on the
 * player side. The enemy side scales by fold and rounds, so 3 at fold 1.5 is 4.5 and becomes the
 * even 4.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// 피해 회피 버프 부여
/// </summary>
public class AvoidanceEffect : BuffEffect
{
    protected override string DeckDescKey => "Deck_Add_Evasion";

    public override IEnumerator Execute(Player user, ScrollSO scrollSO)
    {
        var curBuffBase = user.StatusMgr.GetBuffBaseForType(eBuffType.Avoidance); //첨부 회피 버프 리소스 가져오기
        user.StatusMgr.AddBuff(curBuffBase, value);
        user.PlayPositiveAnim();
        yield return new WaitForSeconds(delay);
    }

    public override IEnumerator Execute(Enemy enemy, ScrollSO scrollSO, float fold = 1.0F)
    {
        var buffValue = Mathf.RoundToInt(this.value * fold);
        //첨부 회피 버프 리소스 가져오기
        var curBuffBase = enemy.StatusMgr.GetBuffBaseForType(eBuffType.Avoidance); 
        enemy.StatusMgr.AddBuff(curBuffBase, buffValue);

        yield return new WaitForSeconds(delay);
    }
}
