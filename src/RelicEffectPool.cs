using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pool of the UI icons that flash over a relic's slot.
/// </summary>
public class RelicEffectPool : MonoBehaviour
{
    [SerializeField] private GameObject iconPrefab;
    private Queue<GameObject> pool = new Queue<GameObject>();

    /// <summary>
    /// The icon is placed under target and activated.
    /// </summary>
    public GameObject Get(RectTransform target)
    {
        GameObject icon = pool.Count > 0 ? pool.Dequeue() : Instantiate(iconPrefab);
        icon.transform.SetParent(target, false);
        icon.SetActive(true);
        return icon;
    }

    public void Return(GameObject icon)
    {
        icon.SetActive(false);
        icon.transform.SetParent(transform, false);
        pool.Enqueue(icon);
    }
}
