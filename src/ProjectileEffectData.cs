/*
 * Abstract asset base for effects applied when a projectile hits, given the user, the target and
 * the scroll.
 */
using Sirenix.OdinInspector;
using UnityEngine;
[CreateAssetMenu(fileName = "ProjectileEffectData", menuName = "Scriptable Objects/ProjectileEffectData")]

public abstract class ProjectileEffectData : EffectDataBase, IProjectileEffect
{
    public abstract void OnHit(Player user, Entity target, ScrollSO scrollSO);
}
