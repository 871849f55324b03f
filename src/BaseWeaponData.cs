using System;
using UnityEngine;

[Serializable]
public class BaseWeaponData
{

    [Header("Weapon Damage")]
    [SerializeField] protected int damage;                      // 데미지

    [NonSerialized]
    private int bonusCollisions = 0; //별 효과에서 제공하는 추가 충돌 횟수
    [Header("Projectile 최대 충돌 횟수")]
    [SerializeField] protected int maxCollisions;               // 최대 충돌 횟수

    [Header("발사를 위한 Drag 임계값")]
    [Range(0, 1)][SerializeField] protected float shootThreshold;      // 발사를 위한 Drag 임계값
    [SerializeField] protected float weakShootThreshold; 

    [Header("Projectile 속도")]
    [SerializeField] protected float minSpeed;                  // 드래그에 따른 Projectile 속도의 최솟값
    [SerializeField] protected float maxSpeed;                  // 드래그에 따른 Projectile 속도의 최댓값

    [SerializeReference] private WeaponEffectSet defaultDragEffectSet;
    [SerializeReference] private WeaponEffectSet defaultDeckEffectSet;

    public int Damage { get { return damage; } }
    /// <summary>
    /// Abyss level adjusts the base collisions before the bonus is added, and the result is
    /// recomputed on every read.
    /// </summary>
    public int MaxCollisions { get => SingletonPass<GameDataManager>.instance.AbyssLevelManager.ProjectileCollision(maxCollisions) + bonusCollisions; }
    public float ShootThreshold { get { return shootThreshold; } }

    public bool IsShootablePower(float power)
    {
        // Power is compared inclusively; at 0.3 a power of exactly 0.3 can shoot.
        return shootThreshold <= power;
    }

    public bool IsWeakPower(float power)
    {
        // Strictly below the threshold counts as weak.
        return weakShootThreshold > power;
    }

    public float GetSpeed(float power)
    {
        // Power is expected in 0 to 1; Lerp clamps, so power 0.5 between 10 and 30 gives 20.
        return Mathf.Lerp(minSpeed, maxSpeed, power);
    }

    public EffectSet GetDefaultDragEffectSet(int select)
    {
        return defaultDragEffectSet.GetEffectSet(select);
    }
    public EffectSet GetDefaultDeckEffectSet(int select)
    {
        return defaultDeckEffectSet.GetEffectSet(select);
    }
    public void SetBonusCollisions(int amount)
    {
        bonusCollisions = amount;
    }
}


public class BowWeaponData : BaseWeaponData
{
    // 기존 BaseWeaponData와 동일
    // Bow는 기본 설정을 그대로 사용
}

public class SwordWeaponData : BaseWeaponData
{
    // Sword 전용 설정값만 추가
    [Header("Projectile 수명")]
    [SerializeField] private float minLifetime;                 // 드래그에 따른 Projectile 수명의 최솟값
    [SerializeField] private float maxLifetime;                 // 드래그에 따른 Projectile 수명의 최댓값

    [Header("Projectile 크기")]
    [SerializeField] private float minSize;                     // 드래그에 따른 Sword의 크기의 최솟값
    [SerializeField] private float maxSize;                     // 드래그에 따른 Sword의 크기의 최댓값

    public float GetLifeTime(float power)
    {
        return Mathf.Lerp(minLifetime, maxLifetime, power);
    }
    public float GetSize(float power)
    {
        return Mathf.Lerp(minSize, maxSize, power);
    }
}

public class ShotputWeaponData : BaseWeaponData
{
    [Header("분리된 후, 포환의 속도")]
    [SerializeField] private float minDetachSpeed;                // 드래그에 따른 Shotput detach Projectile 속도의 최솟값
    [SerializeField] private float maxDetachSpeed;                // 드래그에 따른 Shotput detach Projectile 속도의 최댓값

    /// <summary>
    /// Speed for the two halves after a shotput split, scaled by the original drag power.
    /// </summary>
    public float GetDetachSpeed(float power)
    {
        return Mathf.Lerp(minDetachSpeed, maxDetachSpeed, power);
    }
}

public class PotionWeaponData : BaseWeaponData 
{
}
