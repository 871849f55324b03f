/*
 * Scroll debuff that bends the flight of nearby projectiles: a circular trigger sized from
 * seductionRange turns each overlapping DragProjectile by seductionStrength degrees for each
 * trigger-stay callback. Dissolving also disables the trigger and hides its range circle.
 */
using UnityEngine;

public class SeductionDeckDebuff : DeckDebuff
{
    [SerializeField] private CircleCollider2D seductionCollider2D;
    [SerializeField] private Transform seductionRangeTrans;
    [SerializeField] private GameObject colliderCircle;

    private float seductionRange = 5f;
    private float seductionStrength = 3f;

    protected void OnEnable()
    {
        base.OnEnable();

        // The range sets the visual circle's scale and half of it becomes the collider radius, so
        // a range of 5 gives a radius of 2.5.
        seductionRangeTrans.localScale = Vector3.one * seductionRange;
        seductionCollider2D.radius = seductionRange * 0.5f;

        deckDebuffManager.ParentScroll.OnDissolved += DissolveAnim;
    }

    protected override void DissolveAnim()
    {
        base.DissolveAnim();

        seductionCollider2D.enabled = false;
        colliderCircle.SetActive(false);
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.gameObject.layer == (int)ELayer.Projectile)
        {
            DragProjectile projectile = collision.GetComponent<DragProjectile>();
            if (projectile == null) return;

            Vector3 toDest = transform.position - projectile.transform.position;
            float toDest_angle = Mathf.Atan2(toDest.y, toDest.x) * Mathf.Rad2Deg;
            Vector3 dir = projectile.transform.right;

            // Used only to catch NaN; toDest is normalized here, so the dot product stays within
            // [-1,1].
            float projecTileAngle = Mathf.Acos(Vector3.Dot(toDest.normalized, dir)) * Mathf.Rad2Deg;
            if (float.IsNaN(projecTileAngle)) return;

            // With the scroll above the projectile (positive angle), a heading of 30 becomes 33
            // and one of 120 becomes 117, both nudged toward 90; with the scroll level or below,
            // 30 becomes 27 and 120 becomes 123.
            if (toDest_angle > 0)
            {
                if (projectile.Rigidbody2d.rotation < 90f)
                    projectile.Rigidbody2d.MoveRotation(projectile.Rigidbody2d.rotation += seductionStrength);
                else
                    projectile.Rigidbody2d.MoveRotation(projectile.Rigidbody2d.rotation -= seductionStrength);
            }
            else
            {
                if (projectile.Rigidbody2d.rotation < 90f)
                    projectile.Rigidbody2d.MoveRotation(projectile.Rigidbody2d.rotation -= seductionStrength);
                else
                    projectile.Rigidbody2d.MoveRotation(projectile.Rigidbody2d.rotation += seductionStrength);
            }

            projectile.Turn();
        }
    }
}
