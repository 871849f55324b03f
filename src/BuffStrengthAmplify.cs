using UnityEngine;
using System;

/// <summary>
/// 공격력 증폭 버프.
/// 주어지는 공격력에 배율을 곱해 적용한다.
/// </summary>
public class BuffStrengthAmplify : StatusBase, IAmplifyBuff
{
    private float multiplyValue;
    public float MultiplierValue => multiplyValue;

    /// <summary>
    /// 버프가 처음 부여될 때 호출되어 배율을 초기화한다.
    /// </summary>
    public override void OnInitApply(int baseValue, Entity owner, object extraValue = null)
    {
        base.OnInitApply(baseValue, owner, extraValue);

        // The multiplier stays 0 unless extraValue is a float.
        if (extraValue is float multiplyValue)
        {
            this.multiplyValue = multiplyValue;
        }
    }

    public float GetMultiplier()
    {
        return multiplyValue;
    }

    /// <summary>
    /// 공격력 정수 × 배율 후 반올림 정수로 반환한다.
    /// </summary>
    public override int ModifyPowerGained(int power)
    {
        // For example 3 power × 1.5 = 4.5 gives 5.
        return (int)Math.Round(power * multiplyValue, MidpointRounding.AwayFromZero);
    }
}
