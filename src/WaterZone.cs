/*
 * Applies a one-time FallWater to each Scroll whose collider enters this trigger, and records it
 * in a set so the effect is not applied twice.
 */
using UnityEngine;

public class WaterZone : MonoBehaviour
{
    private readonly System.Collections.Generic.HashSet<Scroll> detectedScrolls = new System.Collections.Generic.HashSet<Scroll>();
    int weakensValue = 1;

    private void OnTriggerEnter2D(Collider2D other)
    {
        
        if (other.TryGetComponent(out Scroll scroll))
        {
            if (!detectedScrolls.Contains(scroll))
            {
                detectedScrolls.Add(scroll);
                scroll.FallWater(weakensValue, weakensValue);
            }
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        
        if (other.TryGetComponent(out Scroll scroll))
        {
            // RiseWater is applied only when the exiting scroll is no longer active in the
            // hierarchy. A scroll that leaves while active stays in the set, so entering again
            // does nothing.
            if (scroll == null || !scroll.gameObject.activeInHierarchy)
            {
                if (detectedScrolls.Remove(scroll) && scroll != null)
                {
                    scroll.RiseWater(weakensValue, weakensValue);
                }
            }
        }
    }
}
