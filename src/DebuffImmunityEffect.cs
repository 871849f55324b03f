/*
 * Adds value stacks of the DebuffImmunity buff to the caster. The enemy side scales by fold and
 * rounds, and only the player side plays the positive animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 디버프 면역 효과 
/// </summary>
public class DebuffImmunityEffect : BuffEffect
{
    [SerializeField] private bool upgrade;
    protected override string DeckDescKey => "Deck_DebuffImmunity";

    public override IEnumerator Execute(Player user, ScrollSO scrollSO)
    {
        var buff = user.StatusMgr.GetBuffBaseForType(eBuffType.DebuffImmunity);
        user.StatusMgr.AddBuff(buff, value);
        user.PlayPositiveAnim();

        yield return new WaitForSeconds(delay);
    }

    public override IEnumerator Execute(Enemy enemy, ScrollSO scrollSO, float fold = 1.0F)
    {
        // For example, value 2 at fold 2 gives 4 stacks.
        var buffValue = Mathf.RoundToInt(this.value * fold);

        var buff = enemy.StatusMgr.GetBuffBaseForType(eBuffType.DebuffImmunity);
        enemy.StatusMgr.AddBuff(buff, buffValue);

        yield return new WaitForSeconds(delay);
    }
}
