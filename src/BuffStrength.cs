/*
 * Adds baseValue to the owner's power on first application and again on each reapplication.
 * baseValue holds the running total.
 */
using UnityEngine;

public class BuffStrength : StatusBase
{
    public override void OnInitApply(int baseValue, Entity owner, object extraData = null)
    {
        this.owner = owner;
        this.baseValue = baseValue;

        owner.AddPower(baseValue);
    }

    //새로 적용될 경우 기존 값 더하기
    public override void OnApply(int baseValue)
    {
        this.baseValue += baseValue;
        owner.AddPower(baseValue);
    }
}
