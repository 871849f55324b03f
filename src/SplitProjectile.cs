/*
 * Projectile spawned by a split; it copies a hit projectile's snapshot with one allowed collision,
 * fires immediately, and does not react to collectable items.
 */
using static UnityEngine.UI.Image;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering;

public class SplitProjectile : DragProjectile
{
    [SerializeField] private CircleCollider2D circleCollider;
    Collider2D ignoredScrollCollider;

    public void InitAndShoot(DragProjectileSnapshot hitProjSnapshot, float shootSpeed)
    {
        //DragProjectile 값 초기화
        int maxCollision = 1;
        int curCollision = 0;

        Clone(hitProjSnapshot, maxCollision, curCollision);

        //발사
        Shoot(shootSpeed);
    }

    public void IgnoreScroll(Collider2D scrollCollider)
    {
        ignoredScrollCollider = scrollCollider;
    }

    /// <summary>
    /// Empty override, so hitting collectables does nothing for split projectiles.
    /// </summary>
    protected override void OnCollectableItemHitted(Collider2D collision){}
}
