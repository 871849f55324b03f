/*
 * Collect trigger on split projectiles: after a successful hit, the parent projectile is destroyed
 * a frame later unless its owner is a Player holding the EnhanceSplitProjectileEffect relic, in
 * which case it passes through.
 */
using UnityEngine;

public class SplitCollectTrigger : CollectTrigger
{
    public override bool OnHit(Collider2D collision)
    {
        bool isHit = base.OnHit(collision);

        bool isPenetrating = false;
        if (isHit)
        {
            Player player = Owner as Player;
            if (player != null)
            {
                if (player.RelicMgr.HasRelic<EnhanceSplitProjectileEffect>())
                {
                    isPenetrating = true;
                }
            }
            else
            {
                isPenetrating = false;
            }

            if (!isPenetrating)
            {
                BaseProjectile projectile = GetComponentInParent<BaseProjectile>();
                if (projectile != null)
                {
                    projectile.DestroyAfterFrame();
                }
            }
        }
        // Returns the base hit result unchanged.
        return isHit;
    }
}
