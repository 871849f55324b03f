/*
 * Adds baseValue to the owner's critical chance when first applied. Each later stack adds its own
 * value, and baseValue keeps the running total.
 */
using UnityEngine;

public class BuffCritical : StatusBase
{
    public override void OnInitApply(int baseValue, Entity owner, object extraData = null)
    {
        this.owner = owner;
        this.baseValue = baseValue;
        owner.AddCriticalChance(baseValue);
    }
    
    public override void OnApply(int baseValue)
    {
        this.baseValue += baseValue;
        owner.AddCriticalChance(baseValue);
    }
}
