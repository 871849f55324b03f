/*
 * Only exposes a configured reduction rate; it has no logic.
 */
using UnityEngine;

public class SelfDamageReduceEffect : BaseRelicEffect
{
    [SerializeField] private float reduceRate;
    public float ReduceRate => reduceRate;
}
