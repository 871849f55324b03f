/*
 * When a drag projectile leaves this trigger and is not already inside the fog, this plays a
 * pooled hit effect at its position and releases the effect after one second. After the next fixed
 * update it marks the projectile as inside the fog.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 안개 외부와 내부 트리거 콜라이더
/// </summary>
public class FogEntrance : MonoBehaviour
{
    [SerializeField] private GameObject hitFX;

    private void OnTriggerExit2D(Collider2D other)
    {
        if (!other.TryGetComponent(out DragProjectile projectile)) return;

        if (projectile.FogEntryState == eFogEntryState.Inside) return;

        var fx = Lean.Pool.LeanPool.Spawn(hitFX, other.transform.position, Quaternion.identity, null);
        Lean.Pool.LeanPool.Despawn(fx, 1f);
        
        StartCoroutine(AdmitInsideNoOverlap(projectile, other));
    }

    private IEnumerator AdmitInsideNoOverlap(DragProjectile projectile, Collider2D projCol)
    {
        yield return new WaitForFixedUpdate();
        projectile?.SetProjectileInsideFog();
    }
}
