/*
 * Small potion fragment that starts just ahead of its parent potion, copies the parent's state
 * with a single allowed collision, and flies off at once.
 */
using Lean.Pool;
using UnityEngine;

public class PotionChildProjectile : DragProjectile
{
    private float offset = 0.1f;

    public override void AddMaxCollisionCount(int add){}

    public void InitAndShoot(DragProjectile potion, float shootSpeed)
    {
        //자식 물약 위치 초기화
        Vector3 pos = potion.transform.position + transform.right * offset;
        // The offset follows this fragment's own right vector, e.g. a -180 degree rotation puts it
        // 0.1 units left of the potion.
        transform.position = pos;

        //DragProjectile Clone
        int maxCollision = 1;
        int curCollision = 0;
        DragProjectileSnapshot snapshot = potion.CloneSnapshot();
        Clone(snapshot, maxCollision, curCollision);

        //발사
        Shoot(shootSpeed);
    }
}
