using UnityEngine;

/// <summary>
/// 다음 공격이 적중하면 폭발 범위 내 스크롤을 추가 발동시키는 버프.
/// </summary>
public class BuffNextShotExplosion : StatusBase, IOnProjectileHitScroll
{
    /// <summary>
    /// 적중 시 폭발을 일으킬 감지기 (Prefab은 Inspector에서 할당)
    /// </summary>
    [SerializeField] private GameObject explosionDetectorPrefab;

    [SerializeField] private float detectDelay = 1f;

    [SerializeField] private float radius;

    public void SetRadius(float newRadius)
    {
        radius = newRadius;
    }
    public void OnProjectileHitScroll(Scroll scroll, DragProjectileSnapshot snapshot)
    {
        Player player = Owner as Player;
        // Only player-owned projectiles trigger the explosion.
        if (player is null) return;

        if (explosionDetectorPrefab == null)
        {
            Debug.LogError("explosionDetectorPrefab이 할당되지 않았습니다!");
            return;
        }

        // A new detector object is instantiated at the hit scroll for every hit and is not pooled.
        GameObject explosionDetector = Object.Instantiate(explosionDetectorPrefab, scroll.transform.position, Quaternion.identity);
        explosionDetector.SetActive(true);
        var detector = explosionDetector.GetComponent<NearbyScrollDetector>();
        // Radius and delay must be set before the detector runs; without the component the
        // explosion has no range.
        if (detector != null)
            detector.Init(radius, detectDelay); //  범위와 딜레이 주입
        // dragProjectile 주입
        var trigger = explosionDetector.GetComponent<CollectTrigger>();
        if (trigger != null)
        {
            // The detector is given the projectile that fired, taken from the snapshot.
            trigger.Setup(snapshot.DragProjectile); // 스냅샷의 drag 주입
        }

        // Reported after spawning, so the detector is set up even if this call removes the buff.
        player.StatusMgr.OnEffectActive(StatusType, (int)BuffType);
    }
}
