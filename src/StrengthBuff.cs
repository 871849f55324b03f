/*
 * Permanent strength buff without an automatic icon. OnApply adds baseValue to the owner's power,
 * keeps that amount as baseValue, and shows the owner's PowerPoint read afterward. Unlike the
 * other BuffBase subclasses here, it does not call base.OnApply.
 */
using UnityEngine;

public class StrengthBuff : BuffBase
{
    public readonly StrengthEffect Data;
    private int totalStrength;
    private int strength;
    public StrengthBuff(StrengthEffect data)
    {
        Data = data;
    }
    public override eBuffType buffType => eBuffType.Strength;

    public override bool IsExpired => false;

    public override int DisplayValue => totalStrength;

    public override bool AutoShowIcon => false;

    public override int baseValue => strength;

    public override void OnApply(int baseValue, Entity owner)
    {
        owner.AddPower(baseValue);
        strength = baseValue;   
        totalStrength = owner.PowerPoint;
    }
}
