/*
 * Adds or refreshes the Strength buff. The player gets value as is, plus a positive animation. An
 * enemy gets value times fold, rounded. Both then wait delay seconds.
 */
using System.Collections;
using UnityEngine;

public class StrengthEffect : BuffEffect
{
    protected override string DeckDescKey => "Deck_Add_Strength";

    public override IEnumerator Execute(Player user, ScrollSO scrollSO)
    {
        var finalValue = value;

        var buffBase = user.StatusMgr.GetBuffBaseForType(eBuffType.Strength);

        // 새로운 Buff라면 추가, 기존 Buff라면 갱신.
        user.StatusMgr.AddBuff(buffBase, finalValue);

        user.PlayPositiveAnim();

        yield return new WaitForSeconds(delay);
    }

    public override IEnumerator Execute(Enemy enemy, ScrollSO scrollSO, float fold = 1.0f)
    {
		// Value 3 at fold 1.5 gives 4.5, which rounds to even, so 4.
		var finalValue = Mathf.RoundToInt(value * fold);
		var buffBase = enemy.StatusMgr.GetBuffBaseForType(eBuffType.Strength);

        // 새로운 Buff라면 추가, 기존 Buff라면 갱신.
        enemy.StatusMgr.AddBuff(buffBase, finalValue);

        yield return new WaitForSeconds(delay);
    }
}
