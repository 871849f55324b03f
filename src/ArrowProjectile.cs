/*
 * Chooses how a drag-launched arrow moves, depending on whether its drag power counts as weak, and
 * routes the end of its dissolve into the shared destroy path.
 */
using UnityEngine;
using Unity.VisualScripting;

public class ArrowProjectile : DragProjectile
{
    [Header("화살")]
    [SerializeField] Animator _animator;

    protected override void SetMoveType()
    {
        if (WeaponData.IsWeakPower(DragPower))
        {
            movement = gameObject.AddComponent<MoveVelocity>();
        }
        else 
        {
            movement = gameObject.AddComponent<MoveTranslate>();
        }
    }

    public void OnEndDissolveAnim()
    {
        OnShouldDestroy();
    }
}
