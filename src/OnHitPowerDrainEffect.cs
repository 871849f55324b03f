/*
 * On each hit, attacks the target. Only if hpDamage is positive does it raise the attacker's power
 * and apply the Suppression debuff to the target by the same amount. Buffs then run against the
 * target, and the hit pattern is told the hit is complete.
 */
using UnityEngine;

/// <summary>
/// 음양의 인장
/// 적에게 피해를 입히면 내 공격력 +1, 적 공격력 -1
/// </summary>
public class OnHitPowerDrainEffect : AttackEffect
{
    private const int POWER_VALUE = 1;

    protected override string DeckDescKey => "Deck_StrengthDrain";

    public override void OnHit(Player user, Entity target, int damage)
    {
        var damageInfo = user.Attack(target, damage);

        // A hit with zero hpDamage grants nothing, but the buffs below still run.
        if (damageInfo.hpDamage > 0)
        {
            user.AddPower(POWER_VALUE);

            var debuff = target.StatusMgr.GetDebuffBaseForType(eDebuffType.Suppression);
            target.StatusMgr.AddBuff(debuff, POWER_VALUE);


            user.PlayPositiveAnim(this);
        }

        foreach (var b in buffs)
        {
            b.SetTarget(target);
            user.StartCoroutine(b.Execute(user));
        }

        hitPattern.OnCompleteHit?.Invoke();
    }

    public override void OnHit(Enemy enemy, Entity target, int damage, float fold = 1)
    {
        // Both amounts scale by fold. Damage 6 with fold 1.5 gives 9, and power 1.5 rounds to 2.
        var val = Mathf.RoundToInt(damage * fold);
        var power = Mathf.RoundToInt(POWER_VALUE * fold);
        var damageInfo = enemy.Attack(target, val);

        if (damageInfo.hpDamage > 0)
        {
            enemy.AddPower(power);

            var debuff = target.StatusMgr.GetDebuffBaseForType(eDebuffType.Suppression);
            target.StatusMgr.AddBuff(debuff, power);

            enemy.PlayPositiveAnim(this);
        }

        foreach (var b in buffs)
        {
            b.SetTarget(target);
            enemy.StartCoroutine(b.Execute(enemy, fold: fold));
        }

        hitPattern.OnCompleteHit?.Invoke();
    }
}
