/*
 * Reuses buff icon objects: Awake creates initialPool hidden copies under this transform, Get
 * hands one out and creates one more when the queue is empty, and Return hides the icon and
 * reparents it here for later reuse.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuffIconPool : MonoBehaviour
{
    [SerializeField] private PlayerBuffIcon prefab;
    [SerializeField] private int initialPool = 10;

    private Queue<PlayerBuffIcon> pool = new Queue<PlayerBuffIcon>();

    private void Awake()
    {
        for (int i = 0; i < initialPool; i++)
        {
            PlayerBuffIcon icon = Instantiate(prefab, transform);
            icon.Hide();
            pool.Enqueue(icon);
        }
    }

    public PlayerBuffIcon Get()
    {
        if (pool.Count == 0)
        {
            PlayerBuffIcon icon = Instantiate(prefab, transform);
            icon.Hide();
            pool.Enqueue(icon);
        }

        return pool.Dequeue();
    }

    public void Return(PlayerBuffIcon icon)
    {
        icon.Hide();
        // Passing false keeps the icon's local position and scale instead of preserving its world
        // placement.
        icon.transform.SetParent(transform, false);
        pool.Enqueue(icon);
    }
}
