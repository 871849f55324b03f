/*
 * Base for projectiles that move through a pluggable IProjectileMovement, count hits against a
 * collision budget and remove themselves with optional FX. Subclasses must assign movement in
 * SetMoveType before Shoot or Turn is called, since both use it directly. Unity trigger and
 * collision callbacks send enemy, obstruction, block and reflective contacts to virtual hooks,
 * then destroy the projectile once ShouldDestroy turns true. Update forces destruction after
 * forceDestroySeconds as a fallback. Destruction notifies OnProjectileDestroyed, keeps the first
 * child of detachChildParent alive briefly, and destroys the GameObject.
 */
using Lean.Pool;
using System.Collections;
using System;
using UnityEngine;

public abstract class BaseProjectile : MonoBehaviour
{
    public Action<object> OnProjectileDestroyed;

    public Entity Owner { get; protected set; }

    public int Damage { get; protected set; }

    public int MaxCollisions { get; protected set; }
    public int CurrentCollisionCount { get; protected set; }
    public eFogEntryState FogEntryState { get; set; }

    /// <summary>
    /// True once hits reach the budget or a hook has set the flag; e.g. MaxCollisions 2 and two
    /// hits gives true, and MaxCollisions 0 is true from the start, so collision callbacks return
    /// at once.
    /// </summary>
    public bool ShouldDestroy
    {
        get
        {
            return CurrentCollisionCount >= MaxCollisions || shouldDestory;
        }
    }

    protected IProjectileMovement movement;

    protected bool shouldDestory;

    protected LayerMask reflectiveMask;

    [Header("떼어낼 Child")]
    [SerializeField] private GameObject detachChildParent;
    [SerializeField] private float destroyChildTime = 2;

    [Header("발사체 폭발 FX")]
    [SerializeField] private GameObject explosionPrefab;
    [SerializeField] private float destroyExplosionTime = 4;

    [Header("발사체 반사 FX")]
    [SerializeField] private GameObject reflectionPrefab;

    protected float forceDestroySeconds = 6;

    private float timer;

    protected abstract void SetMoveType();

    protected void Start()
    {
        reflectiveMask = LayerMask.GetMask("Reflective", "ReflectiveFog", "ReflectiveWall");

        timer = 0;
    }

    void Update()
    {
        timer += Time.deltaTime;

        // The timer uses scaled time, so time spent at a time scale of zero does not count toward
        // the 6 second default; the forced path goes through DestroyAfterFrame, which waits one
        // frame.
        if (!shouldDestory && timer >= forceDestroySeconds)
        {
            Debug.LogWarning("발사체 강제 파괴");
            DestroyAfterFrame();
        }
    }

    public virtual void Shoot(float speed)
    {
        movement.Move(speed);
    }

    public void Turn()
    {
        movement.Turn();
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // A spent projectile ignores further contacts in the same frame, because Destroy only
        // takes effect at the end of the frame.
        if (ShouldDestroy) return;

        if (collision.gameObject.CompareTag("Enemy"))
        {
            OnEnemyHitted(collision);
        }
        else if (collision.gameObject.CompareTag("Obstruction"))
        {
            OnObstructionHitted();
        }

        // Checked again after the hook, because hooks raise the hit count or set the flag.
        if (ShouldDestroy)
        {
            OnShouldDestroy();
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (ShouldDestroy) return;

        if (collision.gameObject.layer.Equals(LayerMask.NameToLayer("Block")))
        {
            OnBlockHitted(collision);
        }
        else if ((reflectiveMask & (1 << collision.gameObject.layer)) != 0)
        {
            OnReflectionHitted(collision);
        }

        if (ShouldDestroy)
        {
            OnShouldDestroy();
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Fog"))
        {
            OnExitFogCollider(collision.gameObject);
        }
    }

    protected virtual void OnEnemyHitted(Collider2D collision) { }
    protected virtual void OnCollectableItemHitted(Collider2D collision) { }
    protected virtual void OnReflectionHitted(Collision2D collision) { }

    protected virtual void OnBlockHitted(Collision2D collision)
    {
        CreateReflectionFx(collision);
        shouldDestory = true;
    }

    protected virtual void OnObstructionHitted()
    {
        shouldDestory = true;
    }

    protected virtual void OnExitFogCollider(GameObject fogObj)
    {
        if (FogEntryState == eFogEntryState.Inside)
        {
            return;
        }

        // When leaving a fog collider, a fog object above the projectile marks it Entered and any
        // other position marks it Exited; Inside is never changed here.
        FogEntryState = fogObj.transform.position.y > transform.position.y
            ? eFogEntryState.Entered
            : eFogEntryState.Exited;        
    }

    public virtual void OnShouldDestroy()
    {
        shouldDestory = true;

        OnProjectileDestroyed?.Invoke(this);

        // The first child is captured before DetachChildren unparents it, so it stays in the scene
        // for destroyChildTime seconds after the projectile is gone.
        if (detachChildParent && detachChildParent.transform.childCount > 0)
        {
            var childTr = detachChildParent.transform.GetChild(0);
            detachChildParent.transform.DetachChildren();

            Destroy(childTr.gameObject, destroyChildTime);
        }
        Destroy(gameObject);
    }

    protected virtual IEnumerator Cor_DestroyForObstruction()
    {
        shouldDestory = true;

        yield return null;
        OnShouldDestroy();

    }

    public virtual void AddMaxCollisionCount(int add)
    {
        MaxCollisions += add;
   
    }

    /// <summary>
    /// Lowering the budget can leave hits already counted at or above it, so destruction is checked
    /// right away.
    /// </summary>
    public virtual void DecreaseMaxCollisionCount(int amount)
    {
        MaxCollisions -= amount;
        if (ShouldDestroy)
            OnShouldDestroy();
    }
    
    protected void CreateExplosion(Vector2 position)
    {
        if (explosionPrefab)
        {
            var go = LeanPool.Spawn(explosionPrefab, position, explosionPrefab.transform.rotation);
            LeanPool.Despawn(go, destroyExplosionTime);
        }
    }

    /// <summary>
    /// Uses the first contact's point and normal: the effect faces along the normal, is scaled to
    /// 1.3 and goes back to the pool after one second, and the sound plays only when a prefab is
    /// set.
    /// </summary>
    protected void CreateReflectionFx(Collision2D collision)
    {
        if (reflectionPrefab)
        {
            var normal = collision.contacts[0].normal;

            var go = LeanPool.Spawn(reflectionPrefab, collision.contacts[0].point, Quaternion.identity);
            go.transform.rotation = Quaternion.LookRotation(normal);
            go.transform.localScale = Vector3.one * 1.3f;

            LeanPool.Despawn(go, 1f);
            AudioController.PlaySound(AudioController.Sounds.reflection);
        }
    }

    /// <summary>
    /// Returns early once flagged, and otherwise defers OnShouldDestroy by one frame through the
    /// coroutine.
    /// </summary>
    public void DestroyAfterFrame()
    {
        if (shouldDestory) return;
        StartCoroutine(Cor_DestroyAfterFrame());
    }

    IEnumerator Cor_DestroyAfterFrame()
    {
        yield return null;
        OnShouldDestroy();
    }
}
