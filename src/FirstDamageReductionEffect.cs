/*
 * Reduces the first damage passed to it after Setup by a fixed amount, then marks itself used and
 * unavailable for the rest of the battle.
 */
using UnityEngine;

public class FirstDamageReductionEffect : BaseRelicEffect, IFinalDamageReducer
{
    [SerializeField] private int reductionAmount;
    private bool isUsedThisBattle = false;

    public override void Setup(Player player, Sprite sprite, UIRelicEffectVisualUtil visualUtil)
    {
        base.Setup(player, sprite, visualUtil);
        isUsedThisBattle = false;
    }

    public int ReduceFinalDamage(int damage)
    {
        if (isUsedThisBattle)
            return damage;

        // Clamped at 0: with reduction 5, damage 3 gives 0 and damage 8 gives 3.
        int reduced = Mathf.Max(0, damage - reductionAmount);
        // The charge is spent even when the damage is already 0.
        isUsedThisBattle = true;
        SetAvailable(false);
        PlayRelicIconEffect();

        return reduced;
    }
}
