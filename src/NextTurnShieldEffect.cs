using System.Collections;
using UnityEngine;

public class NextTurnShieldEffect : BaseDeckEffect
{
    protected override string DeckDescKey => "Deck_Next_Turn_Shield";

    public override IEnumerator Execute(Player user, ScrollSO scrollSO)
    {
        var shield = (int)value;

        var buff = user.StatusMgr.GetBuffBaseForType(eBuffType.NextTurnShield);
        user.StatusMgr.AddBuff(buff, (int)value);
        user.PlayPositiveAnim();

        yield return new WaitForSeconds(delay);
    }

    public override IEnumerator Execute(Enemy enemy, ScrollSO scrollSO, float fold = 1)
    {
        int val = Mathf.RoundToInt(value * fold);
        var buff = enemy.StatusMgr.GetBuffBaseForType(eBuffType.NextTurnShield);
        enemy.StatusMgr.AddBuff(buff, val);
        yield return new WaitForSeconds(delay);
    }
}
