/*
 * Adds or refreshes the NextShotSplit buff. The player gets value and a positive animation. An
 * enemy gets value times fold, rounded, with no animation.
 */
using UnityEngine;

public class GrantNextShotSplitEffect : BuffEffect
{
    protected override string DeckDescKey => "Deck_NextShotSplit";

    public override System.Collections.IEnumerator Execute(Player user, ScrollSO scrollSO)
    {
		var buffBase = user.StatusMgr.GetBuffBaseForType(eBuffType.NextShotSplit);

		// 새로운 Buff라면 추가, 기존 Buff라면 갱신.
		user.StatusMgr.AddBuff(buffBase, value);
		user.PlayPositiveAnim(this);

		yield return null;
    }

    public override System.Collections.IEnumerator Execute(Enemy enemy, ScrollSO scrollSO, float fold = 1.0f)
    {
		// RoundToInt rounds halves to even, so value 1 at fold 2.5 gives 2.
		var finalValue = Mathf.RoundToInt(value * fold);

		var buffBase = enemy.StatusMgr.GetBuffBaseForType(eBuffType.NextShotSplit);

		// 새로운 Buff라면 추가, 기존 Buff라면 갱신.
		enemy.StatusMgr.AddBuff(buffBase, finalValue);

		yield return null;
    }
}
