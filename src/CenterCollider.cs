/*
 * Sets CenterColliderEnter on the linked DragProjectile when this separate trigger touches an
 * Obstruction-tagged object.
 */
using UnityEngine;

public class CenterCollider : MonoBehaviour
{
    [SerializeField] DragProjectile _dragProjectile;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Obstruction"))
        {
            _dragProjectile.CenterColliderEnter = true;
        }
    }
}
