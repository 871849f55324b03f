/*
 * Uses the base weapon's shooting unchanged; ResetWeapon does nothing.
 */
using UnityEngine;

public class BowWeaponBehavior : BaseWeaponBehavior
{
    public override void ResetWeapon() {}
}
