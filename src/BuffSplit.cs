/*
 * When a projectile hits a scroll, forwards the hit and baseValue to the player's
 * DeckEffectManager, then reports activation. Non-player owners are ignored.
 */
using UnityEngine;

public class BuffSplit : StatusBase, IOnProjectileHitScroll
{
    public void OnProjectileHitScroll(Scroll scroll, DragProjectileSnapshot snapshot)
    {
        Player player = Owner as Player;
        if (player is null) return;

        player.DeckEffectManager.OnProjectileHitScroll(scroll, snapshot, baseValue);

        player.StatusMgr.OnEffectActive(StatusType, (int)BuffType);
    }
}
