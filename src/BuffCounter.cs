/*
 * Counterattack status. While it is active, the owner's OnDamaged event runs HandleOnDamaged,
 * which hits back at the owner's LastAttacker. It skips attackers that are missing, dead or
 * already in the middle of their own counter. It then raises the owner's enemyActionTime and
 * isCounterAttack flags and starts DelayedCounterDamage on the owner. That coroutine plays the
 * player or enemy attack presentation, deals baseValue damage, then clears both flags and calls
 * EffectExecuted. TurnDown removes the event subscription once the remaining turns run out.
 */
using System.Collections;
using UnityEngine;

public class BuffCounter : StatusBase
{
    /// <summary>
    /// Set right before PlayEffect so the effect plays on the entity being hit back.
    /// </summary>
    private Entity counterTarget;
    /// <summary>
    /// Seconds waited before the counter animation, added after any Retribution wait.
    /// </summary>
    private float delay = 0.6f;

    public override void OnInitApply(int baseValue, Entity owner, object extraData = null)
    {
        base.OnInitApply(baseValue, owner);
        owner.OnDamaged += HandleOnDamaged;
    }
    
    public override bool TurnDown()
    {
        // Each call spends one turn. Once IsExpired is true, the handler is detached and true is
        // returned.
        remainingTurns--;

        if (IsExpired)
        {
            owner.OnDamaged -= HandleOnDamaged;
        }
        
        if (!IsExpired)
        {
            return false;
        }
        
        return true;
    }

    public void HandleOnDamaged(Entity damagedEntity)
    {
        if (damagedEntity == owner)  // 자신이 실제로 damagedEntity라면
        {
            return; 
        }

        
        Entity attacker = owner.LastAttacker;

        if (attacker == null || attacker.IsDead)
        {
            return;
        }
        
        // Refusing to counter an attacker that is itself countering stops two counter holders from
        // trading hits endlessly. The owner's flag, set below, plays the same role for the other
        // side while this counter runs.
        if (attacker.isCounterAttack)
        {
            return;
        }

        if (attacker != null && !attacker.IsDead && attacker != this.owner) // attacker는 동시에 catch가 필요함 여러 공격이 한번에 들어오는 경우가 있기 떄문
        {
            owner.enemyActionTime = true;
            owner.isCounterAttack = true;
            // The coroutine runs on the owner's MonoBehaviour, so Unity stops it if that object is
            // disabled or destroyed.
            owner.StartCoroutine(DelayedCounterDamage(attacker));
        }
    }

    private IEnumerator DelayedCounterDamage(Entity attacker)
    {
        // With Retribution, the counter waits an extra 0.2 s. It is abandoned, with both flags
        // cleared, if the attacker died in that time.
        if (owner.StatusMgr.HasBuffType(eBuffType.Retribution))
        {
            yield return new WaitForSeconds(0.2f);
            
            if (attacker.IsDead)
            {
                owner.enemyActionTime = false;
                owner.isCounterAttack = false;
                yield break;
            }
        }
        
        
        // 반격 대상 체크
        if (owner.IsPlayer)
        {
            Player buffOwner = owner as Player;
            yield return new WaitForSeconds(delay);
            buffOwner.Graphics.OnCounterAttack();
        }
        else
        {
            Enemy buffOwner = owner as Enemy;
            yield return new WaitForSeconds(delay);
            buffOwner.EntityAnimator?.SetTrigger("Attack");
            
            if (buffOwner.HitEffectPrefab != null)
            {
                // The pooled hit effect, despawned after 1 s, and the hit sound are used only when
                // the countered attacker is the player.
                if (attacker is Player player)
                {
                    Lean.Pool.LeanPool.Despawn(
                        Lean.Pool.LeanPool.Spawn(
                            buffOwner.HitEffectPrefab, 
                            player.EffectTrs.position,
                            buffOwner.HitEffectPrefab.transform.rotation),
                        1f);
                
                    AudioController.PlaySound(buffOwner.HitSound);    
                }
            }
        }
        
        // The damage equals baseValue and goes through ConsumeHP rather than TakeDamage. Timing:
        // without Retribution the hit lands about 0.6 s plus a frame after the trigger; with it,
        // about 0.8 s.
        yield return null;
        counterTarget = attacker;
        PlayEffect();
        attacker.ConsumeHP(baseValue, owner);
        yield return new WaitForSeconds(0.1f);
       
        // The flags are cleared only after the hit.
        owner.enemyActionTime = false; 
        owner.isCounterAttack = false; 
        owner.EffectExecuted();
    }
    
    public void PlayEffect()
    {
        // 이펙트가 있다면 재생
        if (EffectSound != null)
        {
            AudioController.PlaySound(EffectSound, 1f);
        }

        if (EffectObj != null)
        {
            counterTarget.PlayEffect(EffectObj, 0.5f);
        }
    }

}
