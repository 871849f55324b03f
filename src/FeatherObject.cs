using DG.Tweening;
using Lean.Pool;
using UnityEngine;

/// <summary>
/// A feather pinned on a scroll by the carnivorous bird. It keeps the scroll sealed until a
/// projectile knocks it off, the scroll dissolves, or the bird pulls it back.
/// </summary>
public class FeatherObject : MonoBehaviour
{
    [SerializeField] private Transform spriteTransform;
    [SerializeField] private float retrievalTime = 0.3f;

    private GiantCarnivorousBirdAbility owner;

    public SpawnableItem TargetScroll { get; private set; }

    /// <summary>
    /// Called once the feather has landed on its scroll.
    /// </summary>
    public void Setup(GiantCarnivorousBirdAbility owner, SpawnableItem target)
    {
        this.owner = owner;
        TargetScroll = target;
        TargetScroll.OnDissolved += Dissolve;
    }

    /// <summary>
    /// Turns the sprite to point at the target, e.g. a target straight above gives 90 degrees.
    /// </summary>
    public void SpriteRotation(Transform target)
    {
        Vector2 dir = target.position - transform.position;
        float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
        spriteTransform.rotation = Quaternion.Euler(0, 0, angle);
    }

    /// <summary>
    /// Unseals the scroll and flies back to the bird, then returns to the pool.
    /// </summary>
    public void Retrieval(Vector3 position)
    {
        TargetScroll.OnDissolved -= Dissolve;
        TargetScroll.OffDebuff(ScrollDebuff.FeatherSeal);
        owner = null;

        transform.DOMove(position, retrievalTime).OnComplete(() => LeanPool.Despawn(gameObject));
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.layer.Equals(LayerMask.NameToLayer("Projectile")))
        {
            Dissolve();
        }
    }

    private void Dissolve()
    {
        // Only a landed feather that has not been pulled back can dissolve.
        if (owner == null)
            return;

        TargetScroll.OnDissolved -= Dissolve;
        GiantCarnivorousBirdAbility bird = owner;
        owner = null;
        bird.FeatherDissolveEnd(this);
    }
}
