/*
 * Declares a hit callback whose empty default body lets implementers ignore hits.
 */
using UnityEngine;

public interface IProjectileEffect
{
    public virtual void OnHit(Player user, Entity target, int damage) { }
}
