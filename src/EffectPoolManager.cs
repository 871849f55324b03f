/*
 * Pools visual effect objects per prefab and plays the effect linked to a relic effect's class.
 * Awake builds a map from effect type name to prefab, using the inspector list. PlayEffectForRelic
 * looks a prefab up in that map, takes an instance from Get, and schedules Return after a delay.
 * Return finds the pool by matching the object's name against mapped prefab names, so only objects
 * whose names begin with a mapped prefab's name go back into a pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One inspector row linking a relic asset to the effect prefab for its effect.
/// </summary>
[System.Serializable]
public class RelicEffectEntry
{
    public RelicSO relicSO;
    public GameObject effectPrefab;
}

public class EffectPoolManager : SingletonPass<EffectPoolManager>
{
    [Header("Relic Effect Prefab List")]
    [SerializeField] private List<RelicEffectEntry> relicEffectList;

    /// <summary>
    /// Keyed by the effect's runtime class name, so every relic with the same effect class shares a
    /// prefab.
    /// </summary>
    private Dictionary<string, GameObject> relicEffectMap = new();
    /// <summary>
    /// One queue of inactive instances per prefab.
    /// </summary>
    private Dictionary<GameObject, Queue<GameObject>> poolDict = new();

    public override void Awake()
    {
        base.Awake();
        foreach (var entry in relicEffectList)
        {
            // Rows missing either the asset or the prefab are skipped.
            if (entry.relicSO == null || entry.effectPrefab == null)
                continue;

            var effect = entry.relicSO.Effect;
            if (effect != null)
            {
                string effectName = effect.GetType().Name;
                // For duplicate class names, the first row in the list wins.
                if (!relicEffectMap.ContainsKey(effectName))
                    relicEffectMap[effectName] = entry.effectPrefab;
            }
        }
    }


    public GameObject Get(GameObject prefab)
    {
        if (prefab == null)
        {
            return null;
        }

        // A queue is created the first time a prefab is requested.
        if (!poolDict.TryGetValue(prefab, out var pool))
        {
            pool = new Queue<GameObject>();
            poolDict[prefab] = pool;
        }

        if (pool.Count > 0)
        {
            GameObject obj = pool.Dequeue();
            obj.SetActive(true);
            return obj;
        }
        else
        {
            // New instances come out active and are not recorded; they join the pool only through
            // Return. Unity names a clone after its prefab plus (Clone), which FindOriginalPrefab
            // relies on.
            return Instantiate(prefab);
        }
    }

    public void Return(GameObject obj)
    {
        if (obj == null)
            return;

        // The object is deactivated even when no pool is found, so an unmatched object is left
        // hidden rather than destroyed.
        obj.SetActive(false);

        GameObject originalPrefab = FindOriginalPrefab(obj);
        if (originalPrefab == null)
            return;

        if (!poolDict.ContainsKey(originalPrefab))
            poolDict[originalPrefab] = new Queue<GameObject>();

        poolDict[originalPrefab].Enqueue(obj);
    }

    public void PlayEffectForRelic(BaseRelicEffect relic, Vector3 position, float duration = 1f)
    {
        if (relic == null) return;
        string key = relic.GetType().Name;
        if (!relicEffectMap.TryGetValue(key, out var prefab) || prefab == null)
            return;

        GameObject obj = Get(prefab);
        obj.transform.position = position;

        // The coroutine runs on the relic's player; with no player, no return is scheduled.
        relic.GetPlayer()?.StartCoroutine(ReturnAfterDelay(obj, duration));
    }


    private IEnumerator ReturnAfterDelay(GameObject obj, float delay)
    {
        yield return new WaitForSeconds(delay);
        Return(obj);
    }
    private GameObject FindOriginalPrefab(GameObject obj)
    {
        foreach (var pair in relicEffectMap)
        {
            GameObject prefab = pair.Value;
            // Matches by name prefix; the first map entry whose prefab name is a prefix of the
            // object's name is used.
            if (prefab != null && obj.name.StartsWith(prefab.name))
            {
                return prefab;
            }
        }
        return null;
    }
}
