using UnityEngine;

public class Arrow : MonoBehaviour
{
    [SerializeField] private float lifeTime = 5f; // 화살 소멸 시간
    [SerializeField] private float damage = 10f;  // 화살 공격력
    
    private Rigidbody rb;
    
    private void Awake()
    {
        rb = GetComponent<Rigidbody>();
        // Lifetime counts from spawn, so a stuck arrow is also removed when it runs out.
        Destroy(gameObject, lifeTime);
    }
    
    // 화살 회전 업데이트 (비행 방향으로 회전)
    private void Update()
    {
        // Skips near-zero velocity, which gives LookRotation no usable direction.
        if (rb.linearVelocity.magnitude > 0.1f)
        {
            transform.rotation = Quaternion.LookRotation(rb.linearVelocity);
        }
    }
    
    // 충돌 처리
    private void OnCollisionEnter(Collision collision)
    {
        // 데미지 처리 로직
        IDamageable target = collision.gameObject.GetComponent<IDamageable>();
        if (target != null)
        {
            target.TakeDamage(damage);
        }
        
        // 화살이 꽂히는 효과 (물리 비활성화 후 적에게 붙이기)
        rb.isKinematic = true;
        transform.SetParent(collision.transform);
    }
} 
