/*
 * Stacking buff that returns damage. Each OnApply adds baseValue stacks. Each OnReflect hits the
 * given entity with the given damage as coming from the owner, spends one stack, and then
 * refreshes or hides the owner's icon. It expires once no stacks remain.
 */
using UnityEngine;

public class DamageReflect : IBuff
{
    private int stack;
    private Entity owner;
    private System.Action<Entity> onDamagedHandler;
    public bool IsExpired => stack <= 0;

    public int DisplayValue => stack;

    public bool IsStackable => true;

    public int MaxStacks => 9999;

    public int baseValue => stack;

    /// <summary>
    /// It reports the Counter type, so its icon uses the same per-owner Counter slot as
    /// CounterBuff.
    /// </summary>
    public eBuffType buffType => eBuffType.Counter;

    public void Merge(IBuff newBuff)
    {
    }

    public void Reset()
    {
    }

    public void OnTurnStart()
    {
    }

    public int ModifyDamage(int incoming) => incoming;

    public int ModifyTakeDamage(int damage) => damage;

    public void OnApply(int baseValue, Entity owner)
    {
        this.owner = owner;
        stack += baseValue;
    }
    public void OnReflect(Entity damagedEntity, int damage)
    {
        if (damagedEntity == null || damagedEntity == owner) return;

        damagedEntity.TakeDamage(damage, owner);
        stack--;
        if (stack <= 0)
            Singleton<PlayerBuffIconManager>.instance.HideBuffIcon(this, owner);
        else
            Singleton<PlayerBuffIconManager>.instance.UpdateBuffIcon(this, owner);
    }
}
