/*
 * Runs an attack on one target, or on a list of enemies at the same time. In the list case, each
 * enemy gets its own SequenceHit coroutine, all started in the same frame. Each coroutine's
 * completion callback lowers a shared counter. OnCompleteHit is raised once, after every enemy's
 * hits have finished.
 */
using DG.Tweening;
using Sirenix.Utilities;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Unity.Mathematics;
using UnityEngine;

public class MultiTargetHit : HitPattern
{
    public override void Hit(Entity performer, Entity target, int damage, int hitcount)
    {
        performer.StartCoroutine(SequenceHit(performer, target, damage, hitcount,
            () =>
            {
                InvokeOnComplete();
            }));
    }

    public override void Hit(Entity performer, List<Enemy> targets, int damage, int hitCount)
    {
        performer.StartCoroutine(Cor_Hit(performer, targets, damage, hitCount));
    }

    private IEnumerator Cor_Hit(Entity performer, List<Enemy> targets, int damage, int hitCount)
    {
        // A null or empty list ends here without raising OnCompleteHit.
        if (targets.IsNullOrEmpty())
        {
            yield break;
        }

        // The copy keeps the loop and the count unchanged if the caller's list changes while the
        // hits run.
        List<Enemy> tempTargets = targets.ToList();

        int remain = tempTargets.Count;

        foreach (var target in tempTargets)
        {
            performer.StartCoroutine(SequenceHit(performer, target, damage, hitCount,
                () =>
                {
                    remain--;
                }));
        }   

        // With 3 targets, remain starts at 3, and each finished sequence lowers it by one until it
        // reaches 0.
        yield return new WaitUntil(() => remain <= 0);

        InvokeOnComplete();
    }
}
