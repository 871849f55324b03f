/*
 * Attack whose extra damage depends on the multiplier passed in and on the attacker's PowerPoint.
 * A multiplier of 2 adds 5 plus PowerPoint, 3 adds 5 plus twice PowerPoint, and any other value
 * adds nothing. The sum is passed to the base OnHit in place of the multiplier.
 */
using I2.Loc;
using UnityEngine;

public class PowerBurstAttackEffect : AttackEffect
{
    private int baseDamage = 5;

    protected override string DeckDescKey => "Deck_PowerBurstAttack";

    /// <summary>
    /// The first placeholder is baseDamage and the second is value.
    /// </summary>
    protected override string description => string.Format(LocalizationManager.GetTranslation($"DeckDesc/{DeckDescKey}"), baseDamage, value);

    public override void OnHit(Player user, Entity target, int multiplyValue)
    {
        int additionalDemage = 0;

        baseDamage = 5;

        if (multiplyValue == 2)
        {
            additionalDemage = baseDamage + user.PowerPoint;
        }
        else if (multiplyValue == 3)
        {
            additionalDemage = baseDamage + user.PowerPoint * 2;
        }

        base.OnHit(user, target, additionalDemage);
    }

    public override void OnHit(Enemy enemy, Entity target, int multiplyValue, float fold = 1)
    {
        int additionalDemage = 0;

        baseDamage = 5;

        // The enemy path divides fold out to recover the multiplier, then scales the result back:
        // fold 1.5, multiplier 3, PowerPoint 4 gives 2, so 5+4=9, then 13.5 rounds to 14.
        multiplyValue = Mathf.RoundToInt(multiplyValue / fold);

        if (multiplyValue == 2)
        {
            additionalDemage = baseDamage + enemy.PowerPoint;
        }
        else if (multiplyValue == 3)
        {
            additionalDemage = baseDamage + enemy.PowerPoint * 2;
        }

        additionalDemage = Mathf.RoundToInt(additionalDemage * fold);
        base.OnHit(enemy, target, additionalDemage);
    }
}
