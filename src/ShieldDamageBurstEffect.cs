/*
 * Attack whose damage is a percentage of a shield total. value is read as a percent of either the
 * attacker's own shield or the opponent's shield, as damageSourceType chooses. The result is
 * rounded half away from zero and doubled on a critical. The player side then applies the common
 * damage bonuses, while the enemy side returns the amount without them.
 */
using System;
using UnityEngine;

public class ShieldDamageBurstEffect : AttackEffect
{
    [SerializeField] private eTargetType damageSourceType;

    protected override string DeckDescKey => damageSourceType == eTargetType.Self ? "Deck_ShieldDamageBurst_Player" : "Deck_ShieldDamageBurst_Enemy";

    public override void OnHit(Player user, Entity target, int damage)
    {
        base.OnHit(user, target, damage);
    }
    protected override int GetDamageAmount(Player user, ScrollSO scrollSO)
    {
        bool isCritical = false;

        // value 50 with 13 shield gives 6.5, which rounds away from zero to 7, and 14 after a
        // critical.
        float damagePercent = value / 100f;
        float calDamage = 0;

        switch (damageSourceType)
        {
            case eTargetType.Self:
                calDamage = damagePercent * user.ShieldPoint;
                break;

            case eTargetType.Target:
                // On the player side the enemy whose shield counts comes from GetTarget over the
                // alive enemies.
                Entity targetEntity = GetTarget(user.BattleSystem.AliveEnemies);
                calDamage = damagePercent * targetEntity.ShieldPoint;
                break;
        }

        int damageAmount = (int)Math.Round(calDamage, MidpointRounding.AwayFromZero);

        // If ConsumeForceCritical returns true the random roll is skipped.
        if (user.ConsumeForceCritical())
        {
            isCritical = true;
        }
        else if (UnityEngine.Random.Range(0, 100) < user.CriticalChance)
        {
            isCritical = true;
        }

        if (isCritical)
        {
            damageAmount *= 2;
        }

        return ApplyCommonDamageBonuses(user, scrollSO, damageAmount);
    }
    protected override int GetDamageAmount(Enemy enemy, ScrollSO scrollSO)
    {
        bool isCritical = false;

        float damagePercent = value / 100f;
        float calDamage = 0;

        switch (damageSourceType)
        {
            case eTargetType.Self:
                calDamage = damagePercent * enemy.ShieldPoint;
                break;

            case eTargetType.Target:
                // On the enemy side the opposing shield is always the player's.
                Entity targetEntity = enemy.BattleSystem.Player;
                calDamage = damagePercent * targetEntity.ShieldPoint;
                break;
        }

        int damageAmount = (int)Math.Round(calDamage, MidpointRounding.AwayFromZero);

        if (enemy.ConsumeForceCritical())
        {
            isCritical = true;
        }
        else if (UnityEngine.Random.Range(0, 100) < enemy.CriticalChance)
        {
            isCritical = true;
        }

        if (isCritical)
        {
            damageAmount *= 2;
        }

        // Returned without the common damage bonuses the player path applies.
        return damageAmount;
    }
}
