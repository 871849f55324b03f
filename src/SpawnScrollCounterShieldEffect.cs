/*
 * Holds each threshold trigger as a pending shield and grants them all together at the next
 * post-turn-start.
 */
using UnityEngine;

public class SpawnScrollCounterShieldEffect : BaseSpawnScrollThresholdEffect, IPostTurnStartHandler
{
    [SerializeField] private int shieldAmount;

    private int pendingShieldCount = 0;

    protected override void TriggerEffect()
    {
        pendingShieldCount++;
    }

    public bool OnPostTurnStart()
    {
        if (pendingShieldCount > 0)
        {
            // Two pending triggers with shieldAmount 5 give 10 shield.
            player.AddShield(pendingShieldCount * shieldAmount);
            base.TriggerEffect(); 
            pendingShieldCount = 0;
        }

        // Always returns false.
        return false;
    }
}
