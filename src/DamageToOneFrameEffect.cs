/*
 * Gives the caster one stack of the Endurance buff, whatever value holds; player use also plays
 * the positive animation.
 */
using System.Collections;
using UnityEngine;

public class DamageToOneFrameEffect : BuffEffect
{
    protected override string DeckDescKey => "Deck_DamageOneThisTurn";

    public override IEnumerator Execute(Player user, ScrollSO scrollSO)
    {
        var curBuffBase = user.StatusMgr.GetBuffBaseForType(eBuffType.Endurance);
        user.StatusMgr.AddBuff(curBuffBase, 1);
        user.PlayPositiveAnim();

        yield return new WaitForSeconds(delay);
    }

    public override IEnumerator Execute(Enemy enemy, ScrollSO scrollSO, float fold = 1.0F)
    {
        // Fold alone sets the count: 1.5 rounds to 2, while 0.4 rounds to 0.
        var buffValue = Mathf.RoundToInt(1 * fold);
        var curBuffBase = enemy.StatusMgr.GetBuffBaseForType(eBuffType.Endurance);
        enemy.StatusMgr.AddBuff(curBuffBase, buffValue);
        yield return new WaitForSeconds(delay);
    }
}
