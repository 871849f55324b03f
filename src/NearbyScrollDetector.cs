/*
 * A timed circular area: Init sets the collider radius and the sprite size, then destroys the
 * object after destroyDelay seconds.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(CircleCollider2D))]
public class NearbyScrollDetector : MonoBehaviour
{
	[SerializeField] private float radius;
	[SerializeField] private float destroyDelay;
    [SerializeField] private Transform spriteTransform;
	[SerializeField] private CircleCollider2D circleCollider;
    [SerializeField] private CollectTrigger collectTrigger;
    void Start()
	{
	}

	public void Init(float radius, float delay)
	{
		this.radius = radius;
		this.destroyDelay = delay;
        circleCollider.radius = radius;

        // The sprite is scaled to the diameter, so a radius of 1.5 gives a scale of 3.
        spriteTransform.localScale = Vector3.one * radius * 2f;

        StartCoroutine(DestroyAfterDelay());
    }

	public void OnAllScrollsCollected()
	{
		// Starts a second timer with the same delay; whichever ends first destroys the object.
		StartCoroutine(DestroyAfterDelay());
	}

	private IEnumerator DestroyAfterDelay()
	{
		yield return new WaitForSeconds(destroyDelay);
		Destroy(gameObject);
	}
}
