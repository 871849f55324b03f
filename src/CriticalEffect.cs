/*
 * Raises critical chance by a tenth of value, both in the text and in the buff applied.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 치명타 효과 확률을 n 포인트 만큼 증가 시킴
/// </summary>
public class CriticalEffect : BuffEffect
{
    protected override string DeckDescKey => "Deck_Increase_Crit_Chance";
    protected override string description {
        get {
           // Integer division truncates: value 25 gives 2, and any value under 10 gives 0.
           var value = this.value / 10;
            return string.Format(I2.Loc.LocalizationManager.GetTranslation($"DeckDesc/{DeckDescKey}"), value);
        }
    }

    public override IEnumerator Execute(Player user, ScrollSO scrollSO)
    {
        var value = this.value / 10;

        //첨부 버프 리소스 가져오기
        var curBuffBase = user.StatusMgr.GetBuffBaseForType(eBuffType.Critical);
        // Adds the divided amount as stacks of the Critical buff.
        user.StatusMgr.AddBuff(curBuffBase, value); ;
        user.PlayPositiveAnim();

        yield return new WaitForSeconds(delay);
    }

    public override IEnumerator Execute(Enemy enemy, ScrollSO scrollSO, float fold = 1.0F)
    {
        // The division happens before fold, so value 25 at fold 1.5 gives 2 × 1.5 = 3.
        var buffValue = Mathf.RoundToInt((this.value / 10) * fold);
        var curBuffBase = enemy.StatusMgr.GetBuffBaseForType(eBuffType.Critical);
        enemy.StatusMgr.AddBuff(curBuffBase, buffValue);

        yield return new WaitForSeconds(delay);
    }
}
