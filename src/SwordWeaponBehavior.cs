/*
 * Uses the base weapon's shooting unchanged; ResetWeapon does nothing.
 */
using UnityEngine;

public class SwordWeaponBehavior : BaseWeaponBehavior
{
    public override void ResetWeapon() {}
}
