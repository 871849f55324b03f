/*
 * When a projectile hits a scroll, passes the hit and baseValue to the player's DeckEffectManager,
 * then reports activation to StatusMgr. Non-player owners do nothing.
 */
using UnityEngine;

public class BuffNextShotSplit : StatusBase, IOnProjectileHitScroll
{
    [SerializeField] private int splitCount; // 추가 발동 기준치

    public void OnProjectileHitScroll(Scroll scroll, DragProjectileSnapshot snapshot)
    {
        Player player = Owner as Player;
        if (player is null) return;

        player.DeckEffectManager.OnProjectileHitScroll(scroll, snapshot, baseValue);

        player.StatusMgr.OnEffectActive(StatusType, (int)BuffType);
    }
}
