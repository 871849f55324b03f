/*
 * Mirrors the shape of a given 2D collider on its own box or circle collider, enabling only the
 * matching one, and can switch both off.
 */
using UnityEngine;

public class LineDebuffObject : MonoBehaviour
{
    [SerializeField] private BoxCollider2D _box;
    [SerializeField] private CircleCollider2D _circle;
	[SerializeField] private Transform _debuffParticle;
    public void SetCollider(Collider2D collider)
    {
        // Only size is copied for boxes and only radius for circles; any other collider type
        // leaves both colliders as they were.
        if (collider is BoxCollider2D box)
        {
            _box.enabled = true;
            _circle.enabled = false;
            _box.size = box.size;
        }
        else if (collider is CircleCollider2D circle)
        {
            _box.enabled = false;
            _circle.enabled = true;
            _circle.radius = circle.radius;
        }
    }

    /// <summary>
    /// Disables both colliders.
    /// </summary>
    public void OnDisableCollider()
    {
        _box.enabled = false;
        _circle.enabled = false;
    }
}
