using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pool of the world-space relic icons; an icon hands itself back when its animation ends.
/// </summary>
public class RelicIconPool : MonoBehaviour
{
    public static RelicIconPool Instance { get; private set; }

    [SerializeField] private RelicIconView iconPrefab;
    private Queue<RelicIconView> pool = new Queue<RelicIconView>();

    private void Awake()
    {
        Instance = this;
    }

    public RelicIconView GetIcon()
    {
        if (pool.Count > 0)
            return pool.Dequeue();

        return Instantiate(iconPrefab, transform);
    }

    public void ReturnIcon(RelicIconView icon)
    {
        icon.Deactivate();
        pool.Enqueue(icon);
    }
}
