/*
 * Grants the GuaranteedCritical buff, value stacks for the player along with a positive animation.
 */
using System.Collections;
using UnityEngine;


public class ForceCriticalEffect : BaseDeckEffect
{
    protected override string DeckDescKey => "Deck_Force_Critical";

    public override IEnumerator Execute(Player user, ScrollSO scrollSO)
    {
        var buff = user.StatusMgr.GetBuffBaseForType(eBuffType.GuaranteedCritical);
        user.StatusMgr.AddBuff(buff, (int)value);
        user.PlayPositiveAnim();

        yield return new WaitForSeconds(delay);
    }

    public override IEnumerator Execute(Enemy enemy, ScrollSO scrollSO, float fold = 1)
    {
        // The enemy ignores value and gets 1 scaled by fold. So fold 2 gives 2 stacks and fold 0.4
        // gives none.
        var critical = Mathf.RoundToInt(1 * fold);
        var buff = enemy.StatusMgr.GetBuffBaseForType(eBuffType.GuaranteedCritical);
        enemy.StatusMgr.AddBuff(buff, critical);

        yield return new WaitForSeconds(delay);
    }
}
