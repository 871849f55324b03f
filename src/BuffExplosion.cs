/*
 * When a projectile hits a scroll and the owner is the player, spawns the explosion detector
 * prefab at the scroll's position. It then configures the detector's NearbyScrollDetector with
 * radius and detectDelay, and hands the dragged projectile to its CollectTrigger. SetRadius
 * changes the radius used by later hits.
 */
using UnityEngine;

public class BuffExplosion : StatusBase, IOnProjectileHitScroll
{
    [SerializeField] private GameObject explosionDetectorPrefab;
    [SerializeField] private float detectDelay = 1.0f;
    [SerializeField] private float radius;

    public void SetRadius(float newRadius)
    {
        radius = newRadius;
    }
    
    public void OnProjectileHitScroll(Scroll scroll, DragProjectileSnapshot snapshot)
    {
        // Enemy-owned instances do nothing on a scroll hit.
        if(Owner is not Player player)
            return;
        
        if (explosionDetectorPrefab == null)
        {
            Debug.LogError("explosionDetectorPrefab이 할당되지 않았습니다!");
            return;
        }

        // (1) 폭발 범위를 표시할 이펙트를 스크롤 위치에 생성
        GameObject detector = Object.Instantiate(
            explosionDetectorPrefab,
            scroll.transform.position,
            Quaternion.identity
        );
        detector.SetActive(true);

        // (2) NearbyScrollDetector로 주변 스크롤을 찾기 시작
        NearbyScrollDetector detectorComp = detector.GetComponent<NearbyScrollDetector>();
        // Either component may be absent from the prefab. The matching setup step is then skipped,
        // but the detector still spawns.
        if (detectorComp != null)
        {
            detectorComp.Init(radius, detectDelay);
        }

        // (3) CollectTrigger에도 drag정보를 전달
        CollectTrigger collectTrigger = detector.GetComponent<CollectTrigger>();
        if (collectTrigger != null)
        {
            collectTrigger.Setup(snapshot.DragProjectile);
        }
        // Activation is reported after the detector is set up, with BuffType passed as its integer
        // value.
        player.StatusMgr.OnEffectActive(StatusType, (int) BuffType);
    }
}
