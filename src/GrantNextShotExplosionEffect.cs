/*
 * Grants a NextShotExplosion buff. When upgradeStatus is Upgrade, the blast radius is larger and a
 * different description key is used. The buff object from StatusMgr gets its radius before
 * AddBuff. The enemy version scales the amount by fold.
 */
using UnityEngine;

public class GrantNextShotExplosionEffect : BuffEffect
{
    private string baseDescKey = "Deck_NextShotExplosion";
    private string upgradedDescKey = "Deck_NextShotExplosion_IncreaseRange";

    [SerializeField] private eUpgradeStatus upgradeStatus;

    /// <summary>
    /// Upgrade gives 2.5, and any other status gives 2.0.
    /// </summary>
    private float radius => upgradeStatus == eUpgradeStatus.Upgrade ? 2.5f : 2.0f;

    protected override string DeckDescKey
    {
	    get
	    {
		    if (upgradeStatus == eUpgradeStatus.Upgrade)
			    return upgradedDescKey;
		    return baseDescKey;
	    }
    }


    public override System.Collections.IEnumerator Execute(Player user, ScrollSO scrollSO)
    {
        // The cast gives null when the stored buff isn't a BuffNextShotExplosion. In that case no
        // buff is added, but the player still plays the animation.
        var buffBase = user.StatusMgr.GetBuffBaseForType(eBuffType.NextShotExplosion) as BuffNextShotExplosion;

        if (buffBase != null)
        {
            // The radius is set on the object that GetBuffBaseForType returned, before that object
            // is passed to AddBuff.
            buffBase.SetRadius(radius);
            user.StatusMgr.AddBuff(buffBase, value);
        }
		
		user.PlayPositiveAnim(this);

		yield return null;
    }

    public override System.Collections.IEnumerator Execute(Enemy enemy, ScrollSO scrollSO, float fold = 1.0f)
    {
        // Value 2 at fold 1.5 gives 3.
        var finalValue = Mathf.RoundToInt(value * fold);
		var buffBase = enemy.StatusMgr.GetBuffBaseForType(eBuffType.NextShotExplosion) as BuffNextShotExplosion;

        if (buffBase != null)
        {
            buffBase.SetRadius(radius);
            enemy.StatusMgr.AddBuff(buffBase, finalValue);
        }

        yield return null;
    }
}
