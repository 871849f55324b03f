/*
 * Base class for attack patterns. Each subclass overrides one of the Hit overloads, which do
 * nothing here, and runs SequenceHit as a coroutine on the performer. SequenceHit applies the
 * damage hitCount times, waiting 0.1 s after each hit, and checks Steam achievements when the
 * player attacks. When the hits finish it runs the caller's callback, and subclasses use that
 * callback to reach InvokeOnComplete. ApplyBuffs points each buff at the target and starts its
 * Execute coroutine on the performer.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using Unity.Mathematics;
using UnityEngine;

public abstract class HitPattern
{
    /// <summary>
    /// Raised only through InvokeOnComplete, once per finished pattern.
    /// </summary>
    public Action OnCompleteHit;
    /// <summary>
    /// An overload the subclass does not override does nothing and never raises OnCompleteHit.
    /// </summary>
    public virtual void Hit(Entity performer, Entity target, int damage, int hitCount)
    {
        
    }

    public virtual void Hit(Entity performer, Entity target, int targetCount, int damage, int hitCount, List<BuffEffect> buffs = null)
    {

    }

    public virtual void Hit(Entity performer, List<Enemy> targets, int damage, int hitCount)
    {

    }

    protected void InvokeOnComplete()
    {
        OnCompleteHit?.Invoke();
    }

    protected IEnumerator SequenceHit(Entity performer, Entity target, int damage, int hitCount, Action hitAction = null)
    {
        // With a hitCount of 0 or less, the loop is skipped and hitAction runs at once with no
        // wait.
        for(int i = 0; i < hitCount; ++i)
        {
            // 대미지 직접 처리
            int prevHp = target.CurrentHp;
            DamageInfo damageInfo = performer.Attack(target, damage);

            if(performer.IsPlayer)
            {
                if (damageInfo.totalDamage >= 30)
                {
                    SteamAchievements.Unlock(eAchievement.Battle_Damage_1);
                }
                else if (damageInfo.totalDamage == 1)
                {
                    SteamAchievements.Unlock(eAchievement.Battle_Damage_7);
                }

                // For example, a target at 12 HP that takes 12 HP damage unlocks this one.
                if (damageInfo.hpDamage == prevHp)
                {
                    SteamAchievements.Unlock(eAchievement.Battle_Damage_8);
                }
            }

            //hit 이펙트 등 존재할 때, 해당 이펙트를 받기 위함
            //없는 경우 하드코딩된 시간으로 구현 (0.1)
            yield return new WaitForSeconds(0.1f);
        }

        // Runs once after the final wait, so a hitCount of 3 finishes after about 0.3 s.
        hitAction?.Invoke();
    }

    protected void ApplyBuffs(Entity performer, Entity target, List<BuffEffect> buffs)
    {
        if (buffs == null) return;

        foreach(var buff in buffs)
        {
            buff.SetTarget(target);

            // Execute is chosen by the performer's type, and any other type gets its target set
            // but nothing runs.
            if(performer is Player player)
            {
                performer.StartCoroutine(buff.Execute(player));
            }
            else if(performer is Enemy enemy)
            {
                performer.StartCoroutine(buff.Execute(enemy));
            }
        }
    }
}
