/*
 * Threshold-based scroll spawn effect whose TriggerEffect heals the player by healAmount.
 */
using UnityEngine;

public class SpawnScrollCounterHealEffect : BaseSpawnScrollThresholdEffect
{
    [SerializeField]
    private int healAmount;

    protected override void TriggerEffect()
    {
        player.Heal(player, healAmount);
    }
}
