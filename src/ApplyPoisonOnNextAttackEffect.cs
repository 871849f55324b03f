/*
 * Arms the caster's next attacks with poison. When a state manager exists, it registers charges
 * and the poison amount with it. It always adds charges stacks of the PoisonOnNextAttack buff.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 다음 1회 공격에 독 부여 (options: charges 기본 1)
/// </summary>
public class ApplyPoisonOnNextAttackEffect : BuffEffect
{
    [SerializeField] private int charges = 1;

    protected override string DeckDescKey => "Deck_NextAttackPoison";

    protected override string description
    {
        get
        {
            // Only charges fills the {0} slot, so value does not appear in this text.
            return string.Format(I2.Loc.LocalizationManager.GetTranslation($"DeckDesc/{DeckDescKey}", true, 0, true), charges);
        }
    }
    public override IEnumerator Execute(Player user, ScrollSO scrollSO)
    {
        if (user.PlayerStateManager != null)
        {
            user.PlayerStateManager.AddPoisonOnNextAttack(charges, value);
        }
        var buffStatus = user.StatusMgr.GetBuffBaseForType(eBuffType.PoisonOnNextAttack);
        user.StatusMgr.AddBuff(buffStatus, charges);
        user.PlayPositiveAnim();

        yield return new WaitForSeconds(0.5f);
    }

    public override IEnumerator Execute(Enemy enemy, ScrollSO scrollSO, float fold = 1.0F)
    {
        // Only the poison amount scales with fold and charges stay as set. For example, value 4 at
        // fold 1.5 gives 6 poison on the same single charge.
        var buffValue = Mathf.RoundToInt(value * fold);

        if (enemy.PlayerStateManager != null)
        {
            enemy.PlayerStateManager.AddPoisonOnNextAttack(charges, buffValue);
        }
        var buffStatus = enemy.StatusMgr.GetBuffBaseForType(eBuffType.PoisonOnNextAttack);
        enemy.StatusMgr.AddBuff(buffStatus, charges);

        yield return new WaitForSeconds(0.5f);
    }
}
