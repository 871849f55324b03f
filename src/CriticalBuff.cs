/*
 * Battle-long buff that raises the owner's critical chance by a tenth of baseValue using integer
 * division, so 25 adds 2 and 9 adds 0. Its icon shows the owner's total chance, truncated to an
 * int.
 */
using UnityEngine;

public class CriticalBuff : BuffBase
{
    private int chance;
    public override bool IsExpired => false; // Permanent during battle
    public override eBuffType buffType => eBuffType.Critical;

    public override int baseValue => chance;

    public override int DisplayValue => (int)owner.CriticalChance;

    public override void OnApply(int baseValue, Entity owner)
    {
        base.OnApply(baseValue, owner);
        chance = baseValue / 10;
        Debug.Log($"ssw / 크리티컬 : " + chance.ToString());
        owner.AddCriticalChance(chance);
    }
}
