using UnityEngine;

/// <summary>
/// Ballistic movement: one force impulse under gravity, with the sprite turned to face its velocity
/// each physics step.
/// </summary>
public class MoveVelocity : MonoBehaviour, IProjectileMovement
{
    private Rigidbody2D rb;

    private void FixedUpdate()
    {
        if (rb != null)
        {
            var angle = Mathf.Atan2(rb.linearVelocity.y, rb.linearVelocity.x) * Mathf.Rad2Deg;

            transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
        }
    }

    public void Move(float speed)
    {
        rb = GetComponent<Rigidbody2D>();

        // The force is speed times 20 in world space, and AddForce applies it in the
        // world frame.
        Vector2 force = transform.right * speed * 20f;

        if (rb != null)
        {
            rb.gravityScale = 1f; // 중력 적용
            rb.linearDamping = 0f;
            rb.AddForce(force);
        }
    }

    public void Reflect(Collision2D collision)
    {
        
    }

    public void SlowDownMove(float speed, float lifeTime)
    {
       
    }
    public void Turn()
    {
        
    }
}
