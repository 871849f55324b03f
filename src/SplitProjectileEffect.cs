/*
 * When a projectile hits a scroll, forwards the hit to the owner's DeckEffectManager with value as
 * the count, but only when the snapshot's owner is a Player.
 */
using UnityEngine;

public class SplitProjectileEffect : BaseDeckEffect, IOnProjectileHitScroll
{
    [SerializeField] private float spreadAngle;

    protected override string DeckDescKey => "Deck_Split";

    public void OnProjectileHitScroll(Scroll scroll, DragProjectileSnapshot snapshot)
    {
        Debug.Log("발사체 발사 부적");

        int count = value;

        // Projectiles owned by anything other than a Player are ignored.
        if (snapshot.Owner is not Player user)
        {
            return;
        }

        user.DeckEffectManager.OnProjectileHitScroll(scroll, snapshot, count);
    }
}
