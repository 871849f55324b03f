/*
 * Item effect that forces the player's next attack to be critical and plays the positive
 * animation. It then waits delay seconds, 0.3 by default, and sets the completion flag that
 * CompleteEffect reports.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
[CreateAssetMenu(fileName = "ForceCriticalEffect", menuName = "Scriptable Objects/ItemEffect/ForceCriticalEffect")]

public class ForceCriticalEffectData : ItemEffectData
{
    public float delay = 0.3f;
    public override bool CompleteEffect() => isComplete;

    public override IEnumerator ExecuteEffect(Player user, ScrollSO scrollSO)
    {
        user.ForceNextCritical();
        user.PlayPositiveAnim();
        yield return new WaitForSeconds(delay);
        isComplete = true;
    }
}
