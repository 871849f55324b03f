/*
 * Pools icon objects in a queue so they can be reused instead of instantiated each time.
 * PlayRelicIcon takes an icon from Get, places it and sets its sprite, then a coroutine on this
 * manager hands it back through Return after the delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class RelicIconPoolManager : SingletonPass<RelicIconPoolManager>
{
    [SerializeField] private GameObject iconPrefab;
    public GameObject Get()
    {
        // A queued object was deactivated by Return, so it is switched back on here. A new
        // instance is only created when the queue is empty.
        if (pool.Count > 0)
        {
            GameObject obj = pool.Dequeue();
            obj.SetActive(true);
            return obj;
        }
        return Instantiate(iconPrefab);
    }
    public void Return(GameObject go)
    {
        go.SetActive(false);
        pool.Enqueue(go);
    }
    public void PlayRelicIcon(Sprite icon, Vector3 position, float duration = 0.5f)
    {
        GameObject obj = Get();
        obj.transform.position = position;

        var sr = obj.GetComponent<SpriteRenderer>();
        if (sr != null)
        {
            sr.sprite = icon;
        }

        // The default 0.5 second delay means an icon stays visible for half a second before it
        // goes back to the queue.
        StartCoroutine(ReturnAfterDelay(obj, duration));
    }
    private IEnumerator ReturnAfterDelay(GameObject obj, float delay)
    {
        yield return new WaitForSeconds(delay);
        Return(obj);
    }
    private Queue<GameObject> pool = new Queue<GameObject>();
}
