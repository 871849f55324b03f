using UnityEngine;

/// <summary>
/// Cuts the shield the player gains by a rate that EntityStatusManager adds to its other shield
/// reductions.
/// </summary>
public class ReduceProtectionEffect : BaseRelicEffect
{
    [SerializeField, Range(0f, 1f)] private float reductionRate;

    public float GetCurrentReductionRate()
    {
        return reductionRate;
    }
}
