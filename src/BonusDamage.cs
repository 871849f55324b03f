/*
 * Arms a one-shot damage bonus when triggered before the player has attacked this turn, and spends
 * it on the next attack passed through ModifyAttack.
 */
using Unity.VisualScripting;
using UnityEngine;

public class BonusDamage : BaseRelicEffect, IAttackModifier
{
    [SerializeField] private int bonusDamage;
    /// <summary>
    /// Set by Trigger and cleared by ModifyAttack; together they form a single charge.
    /// </summary>
    private bool shouldBoostNextAttack;
    private ReusableRelicBuff relicBuffVisual;

    public override void Setup(Player player, Sprite sprite, UIRelicEffectVisualUtil visualUtil)
    {
        base.Setup(player, sprite, visualUtil);
    }

    public override void Cleanup()
    {
        if (player == null)
            return;
    }

    public override void Trigger(RelicEffectTrigger trigger, Entity owner)
    {
        // The trigger type is ignored; any trigger arms the bonus if it is not already armed and
        // no attack happened this turn.
        if (!shouldBoostNextAttack && !player.DidAttackThisTurn)
        {
            shouldBoostNextAttack = true;
        }
    }

    public int ModifyAttack(int baseDamage)
    {
        if (shouldBoostNextAttack)
        {
            PlayRelicIconEffect();
            shouldBoostNextAttack = false;
            // With bonusDamage 4, base 10 becomes 14 once; later calls return the base unchanged
            // until Trigger arms it again.
            return baseDamage += bonusDamage;
        }

        return baseDamage;
    }
}
