/*
 * Poison whose damage falls by one each turn. Each application adds baseValue. Every OnTurnStart
 * makes the owner attack itself for the current total, then lowers the total by one.
 * remainingTurns follows the total, so 3 poison deals 3, 2 and 1 and then expires.
 */
using UnityEngine;
public class PoisonBuffInstance : DebuffBase
{
    public override eDebuffType debuffType => eDebuffType.Poison;

    public override void OnApply(int baseValue, Entity owner)
    {
        base.OnApply(baseValue, owner);
        totalDamage += baseValue;
        remainingTurns = totalDamage;
    }

    public override void OnTurnStart()
    {
        SelfDamage();
        totalDamage--;
        remainingTurns = totalDamage;
    }


    private void SelfDamage()
    {
        owner.Attack(owner, totalDamage);
        owner.EffectExecuted();
    }

    /// <summary>
    /// Doubling keeps remainingTurns equal to the damage, so 4 becomes 8.
    /// </summary>
    public void DoublePoison()
    {
        totalDamage *= 2;
        remainingTurns = totalDamage;

        if (AutoShowIcon)
        {
            Singleton<PlayerBuffIconManager>.instance.UpdateBuffIcon(this, owner);
        }
    }
}
