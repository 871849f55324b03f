/*
 * Runs all hits on one target in sequence, then raises OnCompleteHit.
 */
using UnityEngine;

public class SingleHit : HitPattern
{
    public override void Hit(Entity performer, Entity target, int damage, int hitcount)
    {
        performer.StartCoroutine(SequenceHit(performer, target, damage, hitcount,
            () =>  
            {
                InvokeOnComplete();
            }));
    }
}
