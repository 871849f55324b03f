/*
 * When a player-owned projectile hits a scroll, lowers the max collision count of that player's
 * first alive drag projectile by value. Hits from other owners, or no alive projectile, change
 * nothing.
 */
using System.Linq;

public class DecreaseCollisionCountEffect : BaseDeckEffect, IOnProjectileHitScroll
{
    protected override string DeckDescKey => "Deck_ReduceBounce";

    public void OnProjectileHitScroll(Scroll scroll, DragProjectileSnapshot hitProj)
    {
        if (hitProj.Owner is not Player player)
            return;

        var dragProj = player.WeaponBehavior.AliveDragProjectiles.FirstOrDefault();

        if (dragProj != null)
            dragProj.DecreaseMaxCollisionCount((int)value);
    }
}
