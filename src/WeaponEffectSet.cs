/*
 * Chooses the EffectSet a weapon uses for a given variant index: a single set that ignores the
 * index, or a potion set that picks by potion type.
 */
using Lean.Pool;
using System;
using UnityEngine;

[Serializable]
public abstract class WeaponEffectSet
{
    /// <summary>
    /// The default of 0 applies only when called through a WeaponEffectSet reference.
    /// </summary>
    public abstract EffectSet GetEffectSet(int select = 0);
}

[Serializable]
public class SingleEffectSet : WeaponEffectSet
{
    [SerializeField] private EffectSet SingleEffects;
    public override EffectSet GetEffectSet(int select)
    {
        return SingleEffects;
    }
}

[Serializable]
public class PotionEffectSet : WeaponEffectSet
{
    [SerializeField] private EffectSet CircleEffects;
    [SerializeField] private EffectSet HorizontalEffects;
    [SerializeField] private EffectSet VerticalEffects;

    public override EffectSet GetEffectSet(int select)
    {
        // The index is cast straight to ePotionType; any value other than Circle, Horizontal or
        // Vertical returns null.
        ePotionType selected = (ePotionType)select;
        switch (selected)
        {
            case ePotionType.Circle:
                return CircleEffects;
            case ePotionType.Horizontal:
                return HorizontalEffects;
            case ePotionType.Vertical:
                return VerticalEffects;
            default:
                return null;
        }
    }
}
