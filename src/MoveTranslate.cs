/*
 * Moves a projectile in a fixed direction at constant speed through Rigidbody2D.MovePosition on
 * each physics step, reflects that direction off surfaces, and can re-aim it to the current
 * facing.
 */
using UnityEngine;

public class MoveTranslate : MonoBehaviour, IProjectileMovement
{
    private BaseProjectile projectile;
    private Rigidbody2D rb;
    private float speed;

    private Vector3 moveDirection;

    private float deceleration;

    /// <summary>
    /// Must run before any movement happens: it caches the projectile and the body and takes the
    /// current facing as the direction; until it runs, speed is 0 and FixedUpdate does nothing.
    /// </summary>
    public void Move(float speed)
    {
        projectile = GetComponent<BaseProjectile>();

        moveDirection = transform.right;    
        rb = GetComponent<Rigidbody2D>();
        rb.freezeRotation = true;
        this.speed = speed;
    }

    private void FixedUpdate()
    {
        if (speed <= 0 || projectile == null || projectile.ShouldDestroy)
            return;

        Vector2 moveDelta = moveDirection * speed * Time.fixedDeltaTime;

        // Rigidbody2D를 이용하여 이동
        rb.MovePosition(rb.position + moveDelta);
    }

    public void Reflect(Collision2D collision)
    {
        Vector3 normal = collision.contacts[0].normal;

        moveDirection = Vector3.Reflect(moveDirection, normal);

        // The rotation follows the new direction; e.g. direction (0,1) gives 90 degrees.
        float angle = Mathf.Atan2(moveDirection.y, moveDirection.x) * Mathf.Rad2Deg;

        // 발사체 회전 각도 변경
        transform.rotation = Quaternion.Euler(0, 0, angle);
    }

    public void Turn()
    {
        moveDirection = transform.right;
    }
}
