using UnityEngine;
using System;

/// <summary>
/// 방어도 증폭 버프.
/// 주어지는 방어도에 배율을 곱해 적용한다.
/// </summary>
public class BuffShieldAmplify : StatusBase, IAmplifyBuff
{
    private float multiplyValue;
    public float MultiplierValue => multiplyValue;

    /// <summary>
    /// 버프가 처음 부여될 때 호출되어 배율을 초기화한다.
    /// </summary>
    public override void OnInitApply(int baseValue, Entity owner, object extraValue = null)
    {
        base.OnInitApply(baseValue, owner, extraValue);

        // The multiplier stays 0 unless extraValue is a float, and a 0 multiplier turns every
        // shield into 0.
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
    /// 방어도 정수 × 배율 후 반올림 정수로 반환한다.
    /// </summary>
    public override int ModifyShield(int shield)
    {
        // Midpoints round away from zero; for example 5 × 1.5 = 7.5 gives 8.
        return (int)Math.Round(shield * multiplyValue, MidpointRounding.AwayFromZero);
    }
}
