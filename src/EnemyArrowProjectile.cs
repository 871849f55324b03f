/*
 * Drag projectile used as an enemy arrow: it moves in a straight line, deals no enemy-hit damage,
 * ignores added collision counts, and is destroyed through OnEndDissolveAnim.
 */
using UnityEngine;
using DG.Tweening;
using Sirenix.Utilities;
using Lean.Pool;

public class EnemyArrowProjectile : DragProjectile
{
    [Header("화살")]
    [SerializeField] private Animator animator;                  // 애니메이터

    protected override void SetMoveType()
    {
        movement = gameObject.AddComponent<MoveTranslate>();
    }

    protected override void OnEnemyHitted(Collider2D collision) {}

    public override void AddMaxCollisionCount(int add) {}

    public void OnEndDissolveAnim()
    {
        OnShouldDestroy();
    }
}
