/*
 * Holds settings for strengthening one debuff type, either by adding to its value or by replacing
 * its ratio. It has no logic and only exposes the fields through read-only properties.
 */
using UnityEngine;

public class EnhanceDebuffEffect : BaseRelicEffect
{
    public enum EnhancementType
    {
        [Tooltip("디버프의 수치(값)를 더함 (예: 중독 +1)")]
        AddToValue,
        [Tooltip("디버프의 비율(ratio)을 변경 (예: 약화 20% -> 40%)")]
        SetRatio
    }

    [SerializeField] private eDebuffType debuffToEnhance;
    [SerializeField] private EnhancementType enhancementType;

    /// <summary>
    /// Used with AddToValue.
    /// </summary>
    [SerializeField] private int additionalValue;

    /// <summary>
    /// Used with SetRatio; the Range attribute keeps it between 0 and 1.
    /// </summary>
    [Tooltip("0.8 = 20% 감소, 0.6 = 40% 감소")]
    [SerializeField, Range(0f, 1f)] private float newRatio;

    public eDebuffType DebuffToEnhance => debuffToEnhance;
    public EnhancementType Type => enhancementType;
    public int AdditionalValue => additionalValue;
    public float NewRatio => newRatio;

}
