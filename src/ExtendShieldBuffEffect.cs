/*
 * Grants the ExtendShield buff and then waits 0.3 seconds. The player gets the configured value
 * and plays a positive animation. An enemy gets a count of 1 scaled by fold, and value is not
 * used.
 */
using System.Collections;
using UnityEngine;

public class ExtendShieldBuffEffect : BaseDeckEffect
{
    protected override string DeckDescKey => "Deck_Persistent_Shield";

    public override IEnumerator Execute(Player user, ScrollSO scrollSO)
    {
	    // Any earlier delay is replaced on each execution.
	    delay = 0.3f;

	    // Refresh and increase Persistent Shield duration.
	    var buffBase = user.StatusMgr.GetBuffBaseForType(eBuffType.ExtendShield);
        user.StatusMgr.AddBuff(buffBase, value);

		user.PlayPositiveAnim();

		yield return new WaitForSeconds(delay);
    }

    public override IEnumerator Execute(Enemy enemy, ScrollSO scrollSO, float fold = 1.0f)
    {
		// Fold 1.0 gives 1, and fold 1.6 rounds to 2.
		var finalValue = Mathf.RoundToInt(1f * fold);
		delay = 0.3f;

		// Refresh and increase Persistent Shield duration.
		var buffBase = enemy.StatusMgr.GetBuffBaseForType(eBuffType.ExtendShield);
		enemy.StatusMgr.AddBuff(buffBase, finalValue);

		yield return new WaitForSeconds(delay);
    }
}
