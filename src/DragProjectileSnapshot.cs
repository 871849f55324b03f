/*
 * Plain holder of a drag projectile's state, filled by CloneSnapshot and read by Clone;
 * DragProjectile lets Clone copy the source's event delegates.
 */
using System;
using UnityEngine;

[Serializable]
public sealed class DragProjectileSnapshot
{
    public DragProjectile DragProjectile { get; set; }

    public Entity Owner { get; set; }
    public BaseWeaponData WeaponData { get; set; }
    public int Damage { get; set; }
    public int MaxCollisions { get; set; }
    public int CurrentCollisionCount { get; set; }
    public eFogEntryState FogEntryState { get; set; }
    public float DragPower { get; set; }
}
