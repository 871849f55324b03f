/*
 * Projectile launched from a config that holds the owner, an optional target, the attack effect
 * and a pass-through rule; it moves in a straight line and applies the effect to each enemy it
 * hits.
 */
using UnityEngine;

public class DeckProjectile : BaseProjectile
{
    public AttackEffect AttackEffect { get; protected set; }

    private Entity target;
    private bool isHitTarget;

    public virtual void Initialise(DeckProjectileConfig config)
    {
        Owner = config.Owner;
        target = config.Target;

        AttackEffect = config.AttackEffect;
        isHitTarget = false;

        SetMoveType();

        // One hit plus the pass-through count; e.g. PassThroughCount 2 allows 3 hits before
        // ShouldDestroy is true.
        MaxCollisions = 1 + config.PassThroughStrategy.PassThroughCount;

        Damage = config.AttackEffect.Damage;
    }

    protected override void SetMoveType()
    {
        movement = gameObject.AddComponent<MoveTranslate>();
    }

    protected override void OnEnemyHitted(Collider2D collision)
    {
        var hitTarget = collision.transform.parent.GetComponent<Entity>();
        // Skips dead enemies and any repeat hit on the locked target.
        if (hitTarget.IsDead || (isHitTarget && target == hitTarget)) return;

        // When a target is set, only that target can be hit first; once it has been hit, any other
        // enemy is accepted.
        if (target == null || target == hitTarget || isHitTarget)
        {
            isHitTarget = true;

            HitEnemy(hitTarget);
            CreateExplosion(collision.ClosestPoint(transform.position));
        }
    }

    void HitEnemy(Entity target)
    {
        CurrentCollisionCount++;        

        var owner = Owner as Player;

        // 공격 수행
        AttackEffect.OnHit(owner, target, Damage);
    }


    protected override void OnReflectionHitted(Collision2D collision)
    {
        base.OnReflectionHitted(collision);
    }
}

public class DeckProjectileConfig
{
    public Entity Owner { get; set; }
    public Entity Target { get; set; }
    public AttackEffect AttackEffect { get; set; }
    public IPassThroughPattern PassThroughStrategy { get; set; }
}
