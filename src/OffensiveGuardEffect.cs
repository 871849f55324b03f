/*
 * Attack effect that, on each hit, attacks the target and gains shield equal to the result's
 * hpDamage. It then runs its buffs against the target and tells the hit pattern the hit is
 * complete.
 */
using UnityEngine;

public class OffensiveGuardEffect : AttackEffect
{
    protected override string DeckDescKey => "Deck_OffensiveGuard";

    public override void OnHit(Player user, Entity target, int damage)
    {
        var damageInfo = user.Attack(target, damage);
        var damageDealt = damageInfo.hpDamage;

        // 실제로 목표에게 입힌 데미지(damageInfo.hpDamage)만큼 보호막 획득
        if (damageDealt > 0)
        {
            user.AddShield(damageInfo.hpDamage);
            Debug.Log($"[흡수의 문양] 효과: {damageDealt} 피해를 입히고, {damageDealt} 보호막을 얻었습니다.");
        }

        // Buffs are started as coroutines without waiting, so OnCompleteHit fires while they may
        // still be running.
        foreach (var b in buffs)
        {
            b.SetTarget(target);
            user.StartCoroutine(b.Execute(user));
        }

        hitPattern.OnCompleteHit?.Invoke();
    }

    public override void OnHit(Enemy enemy, Entity target, int damage, float fold = 1)
    {
        // Unlike the buffs below, the damage here is not scaled by fold.
        var damageInfo = enemy.Attack(target, damage);
        var damageDealt = damageInfo.hpDamage;

        // 실제로 목표에게 입힌 데미지(damageInfo.hpDamage)만큼 보호막 획득
        if (damageDealt > 0)
        {
            enemy.AddShield(damageDealt);
            Debug.Log($"[흡수의 문양] 효과: {damageDealt} 피해를 입히고, {damageDealt} 보호막을 얻었습니다.");
        }

        foreach (var b in buffs)
        {
            b.SetTarget(target);
            enemy.StartCoroutine(b.Execute(enemy, null, fold));
        }

        hitPattern.OnCompleteHit?.Invoke();
    }
}
