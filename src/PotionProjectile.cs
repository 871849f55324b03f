/*
 * Thrown potion that explodes through its PotionExplosionFactory when destroyed, unless it struck
 * an enemy or an obstruction first. A click or touch outside UI destroys it early, once.
 * OnEndDissolveAnim destroys it without any explosion.
 */
using DG.Tweening;
using System;
using UnityEngine;

public class PotionProjectile : DragProjectile
{
    [Header("▼ 물약 ▼")]
    [SerializeReference]
    public PotionExplosionFactory potionFactory;
    [SerializeField] private Animator animator;

    private bool canTouch = true;
    public bool CanBoom { get; private set; } = true;

    private void Update()
    {
        if (canTouch == true && Input.GetMouseButtonDown(0)) //마우스 터치시 물약 파괴
        {
            //UI위를 Touch한 경우 예외처리
            if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject()) return;

            canTouch = false; //터치로 인한 파괴 1회만 실행하기 위해, 터치 여부 파라미터 비활성화
            OnShouldDestroy();
        }
    }

    protected override void OnEnemyHitted(Collider2D collision)
    {
        // Cleared before the base handler runs, so any enemy hit stops the explosion, even one the
        // base ignores outside fog.
        CanBoom = false;
        base.OnEnemyHitted(collision);
    }

    protected override void OnObstructionHitted()
    {
        CanBoom = false;
        // Also ends touch detonation, and flags destruction with no explosion.
        canTouch = false;
        shouldDestory = true;
    }

    public override void AddMaxCollisionCount(int add){}

    public void OnEndDissolveAnim()
    {
        base.OnShouldDestroy();
    }

    public override void OnShouldDestroy()
    {
        if (CanBoom)
        {
            // The explosion visual comes first, then the factory adds its type-specific effect.
            CreateExplosion(transform.position);
            potionFactory.Boom(this);
        }
        base.OnShouldDestroy();
    }
}

/// <summary>
///모든 POTION Projectile의 Factory입니다.
/// </summary>
[Serializable]
public abstract class PotionExplosionFactory
{
    protected DragProjectile potion;
    [SerializeField] protected ePotionType potionType;

    /// <summary>
    /// Subclasses call this first so the potion field is set before they use it.
    /// </summary>
    public virtual void Boom(PotionProjectile potion)
    {
        this.potion = potion;
    }
}
