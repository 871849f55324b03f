/*
 * Pass-through strategies report how many extra enemies a shot may pass through. NoPassThrough
 * returns a plain settable count, while FixedCountPassThrough computes its count once at
 * construction from the owner's living enemies.
 */
using System.Collections.Generic;
using UnityEngine;

public class NoPassThrough : IPassThroughPattern
{
    public int PassThroughCount { get; set; }
    public int GetPassThroughCount(Entity entity) => PassThroughCount;
}

public class FixedCountPassThrough : IPassThroughPattern
{
    private readonly int requestCount;
    public int PassThroughCount { get; set; }

    public FixedCountPassThrough(Entity owner, int requestCount)
    {
        this.requestCount = requestCount;
        PassThroughCount = GetPassThroughCount(owner);
    }

    /// <summary>
    /// One living enemy gives 0; otherwise the living count is capped at requestCount, so four
    /// enemies with requestCount 2 give 2, and zero enemies give 0.
    /// </summary>
    public int GetPassThroughCount(Entity entity)
    {
        List<Enemy> aliveEnemies = entity.BattleSystem.AliveEnemies;

        int count = aliveEnemies.Count;
        if (count == 1)
            return 0;

        return Mathf.Clamp(count, 0, requestCount);
    }
}
