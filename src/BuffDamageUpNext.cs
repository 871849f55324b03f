/*
 * Adds baseValue to damage against any target except the owner. Self-targeted damage passes
 * through unchanged.
 */
using UnityEngine;

public class BuffDamageUpNext : StatusBase
{
    public override int ModifyDamage(int damage, Entity target)
    {
        if (target != owner)
        {
            return damage + baseValue;
        }
        
        return damage;
    }
}
