/*
 * Runs a multi-target hit as a coroutine on the performer: the given target is hit at once, then
 * targetCount - 1 further hits follow at 0.15 s intervals. A player performer picks a random
 * living enemy for each extra hit; any other performer repeats the hit on the same target. The
 * remain counter drops as each extra sequence finishes or a pick finds no enemy, and
 * InvokeOnComplete fires once it reaches zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RandomTargetDelayHit : HitPattern
{
    public override void Hit(Entity performer, Entity target, int targetCount, int damage, int hitCount, List<BuffEffect> buffs = null)
    {
        performer.StartCoroutine(Cor_Hit(performer, target, targetCount, damage, hitCount, buffs));
    }

    private IEnumerator Cor_Hit(Entity performer, Entity target, int targetCount, int damage, int hitCount, List<BuffEffect> buffs)
    {
        WaitForSeconds delay = new WaitForSeconds(0.15f);
        // The first hit carries no decrement callback, so remain counts only the extra hits.
        performer.StartCoroutine(SequenceHit(performer, target, damage, hitCount));
        ApplyBuffs(performer, target, buffs);
        yield return delay;

        // targetCount 3 gives remain 2 and two extra hits; targetCount 1 gives remain 0, skips
        // both loops and completes right after the first delay.
        int remain = targetCount - 1;
        int i = 0;
        if (performer.IsPlayer)
        {
            while (i < targetCount-1)
            {
                // 타겟 선택
                Entity selected = RandomSelector.SelectTarget(performer.BattleSystem.AliveEnemies);

                // A null pick counts as finished and skips the delay, so the next pick happens in
                // the same frame.
                if (selected == null) // 애니메이션 타이밍 동안 적이 이미 죽을 경우 난수 발생 방지
                {
                    remain--;
                }
                else
                {
                    performer.StartCoroutine(SequenceHit(performer, selected, damage, hitCount, () => remain--));
                    ApplyBuffs(performer, selected, buffs);

                    yield return delay;
                }
                i++;
            }
        }
        else
        {
            while (i < targetCount - 1)
            {
                performer.StartCoroutine(SequenceHit(performer, target, damage, hitCount, () => remain--));
                ApplyBuffs(performer, target, buffs);

                yield return delay;
                i++;
            }
        }
        
        yield return new WaitUntil(() => remain <= 0);
        InvokeOnComplete();
    }
}
