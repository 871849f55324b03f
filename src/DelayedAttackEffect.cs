/*
 * Attack effect that deals no hit itself. Instead it adds value stacks of the Storm buff to the
 * acting entity, on both the player and enemy paths.
 */
using I2.Loc;
using System.Collections;
using UnityEngine;

public class DelayedAttackEffect : AttackEffect
{
    [SerializeField]
    private int damage;

    protected override bool allowPierceBuff => false;

    protected override string DeckDescKey => "Deck_DelayedDamage";

    protected override string description
    {
        get
        {
            var loc = LocalizationManager.GetTranslation($"DeckDesc/{DeckDescKey}");
            // The damage field fills the second placeholder beside value.
            return string.Format(loc, value, damage);
        }
    }


    public override IEnumerator Execute(Player user, ScrollSO scrollSO)
    {
        // 폭풍 사용
        var buff = user.StatusMgr.GetBuffBaseForType(eBuffType.Storm);
        user.StatusMgr.AddBuff(buff, value, null);

        user.PlayPositiveAnim(this);

        // Yields a single frame and ends, without waiting delay.
        yield return null;
        yield break;
    }

    public override IEnumerator Execute(Enemy enemy, ScrollSO scrollSO, float fold = 1)
    {
        // 폭풍 사용
        var buff = enemy.StatusMgr.GetBuffBaseForType(eBuffType.Storm);
        // fold is not applied here, so enemies get the same value as players.
        enemy.StatusMgr.AddBuff(buff, value, null);

        yield return null;
        yield break;
    }
}
