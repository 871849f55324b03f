// Stand-in for Lean Pool (Lean.Pool.LeanPool): Spawn reuses a despawned clone of the prefab or instantiates one; Despawn deactivates the clone for reuse.
using System.Collections.Generic;
using UnityEngine;

namespace Lean.Pool
{
    public static class LeanPool
    {
        static readonly Dictionary<GameObject, GameObject> prefabOf = new Dictionary<GameObject, GameObject>();
        static readonly Dictionary<GameObject, Stack<GameObject>> despawned = new Dictionary<GameObject, Stack<GameObject>>();
        static readonly HashSet<GameObject> idle = new HashSet<GameObject>();
        static readonly List<(GameObject clone, float left)> delayed = new List<(GameObject, float)>();

        static LeanPool()
        {
            Host.Ticked += Update;
            Host.Resetting += () =>
            {
                prefabOf.Clear();
                despawned.Clear();
                idle.Clear();
                delayed.Clear();
            };
        }

        static void Update()
        {
            var due = new List<GameObject>();
            for (int i = delayed.Count - 1; i >= 0; i--)
            {
                float left = delayed[i].left - Time.deltaTime;
                if (left > 0f)
                {
                    delayed[i] = (delayed[i].clone, left);
                    continue;
                }
                due.Add(delayed[i].clone);
                delayed.RemoveAt(i);
            }
            foreach (GameObject clone in due) Despawn(clone);
        }

        /// A despawned clone of the prefab, reactivated by the caller, or null when none waits.
        static GameObject Reuse(GameObject prefab)
        {
            if (!despawned.TryGetValue(prefab, out var stack)) return null;
            while (stack.Count > 0)
            {
                GameObject clone = stack.Pop();
                idle.Remove(clone);
                if (clone != null) return clone;
            }
            return null;
        }

        static GameObject Track(GameObject clone, GameObject prefab)
        {
            prefabOf[clone] = prefab;
            return clone;
        }

        public static GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation, Transform parent = null)
        {
            // A null prefab throws here, when it is used as a dictionary key, while Lean Pool logs
            // an error and returns null.
            GameObject clone = Reuse(prefab);
            if (clone == null) return Track(Object.Instantiate(prefab, position, rotation, parent), prefab);
            clone.transform.SetParent(parent, false);
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            clone.SetActive(true);
            return clone;
        }

        public static GameObject Spawn(GameObject prefab, Transform parent, bool worldPositionStays = false)
        {
            GameObject clone = Reuse(prefab);
            if (clone == null) return Track(Object.Instantiate(prefab, parent, worldPositionStays), prefab);
            clone.transform.SetParent(parent, false);
            clone.transform.localPosition = prefab.transform.localPosition;
            clone.transform.localRotation = prefab.transform.localRotation;
            clone.SetActive(true);
            return clone;
        }

        public static T Spawn<T>(T prefab, Vector3 position, Quaternion rotation, Transform parent = null) where T : Component =>
            Spawn(prefab.gameObject, position, rotation, parent).GetComponent<T>();

        public static T Spawn<T>(T prefab, Transform parent, bool worldPositionStays = false) where T : Component =>
            Spawn(prefab.gameObject, parent, worldPositionStays).GetComponent<T>();

        /// Deactivates the clone (after `delay` seconds) so Spawn can hand it out again; an object no pool made is destroyed.
        public static void Despawn(GameObject clone, float delay = 0f)
        {
            if (clone == null || idle.Contains(clone)) return;
            if (delay > 0f)
            {
                delayed.Add((clone, delay));
                return;
            }
            if (!prefabOf.TryGetValue(clone, out GameObject prefab))
            {
                Object.Destroy(clone);
                return;
            }
            clone.SetActive(false);
            if (!despawned.TryGetValue(prefab, out var stack)) despawned[prefab] = stack = new Stack<GameObject>();
            stack.Push(clone);
            idle.Add(clone);
        }

        public static void Despawn(Component clone, float delay = 0f)
        {
            if (clone != null) Despawn(clone.gameObject, delay);
        }

        public static void DespawnAll()
        {
            delayed.Clear();
            foreach (GameObject clone in new List<GameObject>(prefabOf.Keys)) Despawn(clone);
        }
    }
}
