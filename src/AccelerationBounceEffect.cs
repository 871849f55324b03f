/*
 * When a dragged projectile hits a scroll, raises that projectile's maximum collision count by the
 * effect's value, but only if the snapshot still holds a projectile.
 */
using UnityEngine;

public class AccelerationBounceEffect : BaseDeckEffect, IOnProjectileHitScroll
{
    protected override string DeckDescKey => "Deck_AccelerationBounce";

    public void OnProjectileHitScroll(Scroll scroll, DragProjectileSnapshot snapshot)
    {
        if (snapshot.DragProjectile)
        {
            snapshot.DragProjectile.AddMaxCollisionCount(value);
        }
    }
}
