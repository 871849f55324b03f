/*
 * Collects Scroll objects for the projectile's owner when a trigger or solid contact touches a
 * CollectableItem-tagged object. Setup must run first to bind the owner and the projectile. Each
 * hit on an uncollected scroll takes a fresh snapshot of the projectile and hands it, with the
 * configured source, to the scroll. The scroll is then passed to the owner's ScrollCollector if
 * one is present.
 */
using UnityEngine;

public class CollectTrigger : MonoBehaviour
{
    [Header("수집 출처 설정")]
    [SerializeField] private eCollectionSource collectionType;
    private readonly string triggerTag = "CollectableItem";
    // 발사체 정보
    public DragProjectileSnapshot DragProjectileSnapshot { get; private set; }
    public DragProjectile DragProjectile { get; private set; }

    public Entity Owner { get; private set; }

    public void Setup(DragProjectile dragProjectile)
    {
        Owner = dragProjectile.Owner;
        DragProjectile = dragProjectile;
        DragProjectileSnapshot = DragProjectile.CloneSnapshot(); 
    }

    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.gameObject.CompareTag(triggerTag))
            OnHit(collider);
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.CompareTag(triggerTag))
            OnHit(collision.collider);
    }

    /// <summary>
    /// 충돌 시 호출되며, 스크롤을 수집합니다.
    /// </summary>
    /// <param name="collision">충돌된 객체의 Collider2D</param>
    /// <returns>항상 false (드래그 관련 기능이 없음)</returns>
    public virtual bool OnHit(Collider2D collision)
    {
        var scroll = collision.GetComponent<Scroll>(); 
        if (scroll && !scroll.IsCollected)
        {
            // A new snapshot is taken at hit time, so the scroll sees the projectile's current
            // state and not the state it had at Setup.
            DragProjectileSnapshot = DragProjectile.CloneSnapshot(); 
            scroll.HitEvent(DragProjectileSnapshot, collectionType); 
            Owner.ScrollCollector?.Collect(scroll);  // 스크롤 수집
        }
        return false;  // 항상 false 반환
    }

}
