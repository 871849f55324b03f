/*
 * Makes a shielded owner strike back at whoever damages it, for damage equal to its current
 * shield. Subscribing to OnDamaged in OnInitApply and unsubscribing in OnRemove ties the reaction
 * to the buff's lifetime. Each qualifying hit starts a coroutine on the owner. The coroutine plays
 * a counter animation or hit effect, waits twice, deals the damage, then clears the action flags
 * and signals EffectExecuted.
 */
using System.Collections;
using UnityEngine;
using Lean.Pool;

public class BuffRetaliationShield : StatusBase
{
    private float delay = 0.2f;

    public override void OnInitApply(int baseValue, Entity owner, object extraData = null)
    {
        base.OnInitApply(baseValue, owner);

        this.owner.OnDamaged += OnOwnerDamaged;
    }

    public override void OnRemove()
    {
        // Without this, the owner would keep invoking this handler after the buff is gone.
        owner.OnDamaged -= OnOwnerDamaged;
        base.OnRemove();
    }

    private void OnOwnerDamaged(Entity attacker)
    {
        //공격자가 없거나 이미 죽은 상태면 회피
        if (attacker == null || attacker.IsDead || attacker == owner)
            return;

        //공격자가 반격 행동중이라면 그냥 무시
        if(attacker.isCounterAttack)
            return;

        // 방어도가 0보다 클 때만
        if (owner.ShieldPoint > 0)
        {
            // Both flags stay set until the coroutine ends. Because the handler ignores attackers
            // with isCounterAttack set, the other side's own retaliation will not answer this
            // counter.
            owner.enemyActionTime = true;
            owner.isCounterAttack = true;
            owner.StartCoroutine(DelayedRetaliation(attacker));

        }
    }

    private IEnumerator DelayedRetaliation(Entity attacker)
    {
        // The shield is captured before the delays, so shield changes during them don't alter the
        // damage; 7 shield deals 7.
        int damageToDeal = owner.ShieldPoint;

        yield return new WaitForSeconds(delay);
        Player playerOwner = owner as Player;
        if(playerOwner != null)
        {
            playerOwner.Graphics.OnCounterAttack();

        }
        else
        {
            Enemy enemyOwner = owner as Enemy;
            if(enemyOwner != null)
            {
                // 적 공격 트리거 재생
                enemyOwner.EntityAnimator?.SetTrigger("Attack");

                // 히트 이펙트가 존재하면 출력
                if(enemyOwner.HitEffectPrefab != null)
                {
                    Player getHitPlayer = attacker as Player;
                    if(getHitPlayer != null)
                    {
                        GameObject effect = LeanPool.Spawn(enemyOwner.HitEffectPrefab, getHitPlayer.EffectTrs.position, enemyOwner.HitEffectPrefab.transform.rotation);
                        LeanPool.Despawn(effect, 1.0f);

                        //히트 사운드 재생
                        AudioController.PlaySound(enemyOwner.HitSound);
                    }

                }
            }
        }

        yield return new WaitForSeconds(delay);

        // An attacker that died during the delays takes no damage, but the flags are still cleared.
        if (attacker != null && !attacker.IsDead)
        {
            attacker.TakeDamage(damageToDeal, owner);
        }
        owner.enemyActionTime = false;
        owner.isCounterAttack = false;
        owner.EffectExecuted();
        
    }
}
