// Stand-in for UnityEngine.GameObject: components, active state, name/tag/layer, Find.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Tags are free strings with no project tag list, so any tag can be set or compared, where
    /// Unity gives an error for a tag not defined in the project; layer likewise takes any int, not
    /// only Unity's 0 to 31.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, keepOnLoad, asset;
        Transform ownTransform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, typeof(Transform)) { }
        public GameObject(string name, params Type[] components)
        {
            Host.Boot();
            this.name = name;
            SetTransform(Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform());
            Host.objects.Add(this);
            foreach (var t in components)
                if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }
        internal GameObject(bool isAsset) => asset = isAsset;

        internal void SetTransform(Transform t)
        {
            t.owner = this;
            if (ownTransform != null) components[components.IndexOf(ownTransform)] = t; else components.Insert(0, t);
            ownTransform = t;
        }

        public Transform transform => ownTransform;
        public GameObject gameObject => this;
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf => active;
        public bool activeInHierarchy => !asset && !destroyed && ActiveChain;
        internal bool ActiveChain => active && (transform.parent == null || transform.parent.gameObject.ActiveChain);
        public bool CompareTag(string tag) => this.tag == tag;

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy) Host.ActiveChanged(this, !was);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var need in new[] { r.m_Type0, r.m_Type1 })
                    if (need != null && !need.IsAbstract && GetComponent(need) == null) AddComponent(need);
            if (type == typeof(RectTransform))
            {
                if (transform is RectTransform) return transform;
                var rt = new RectTransform();
                transform.MoveTo(rt);
                transform.destroyed = true;
                SetTransform(rt);
                return rt;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c.owner = this;
            components.Add(c);
            if (c is MonoBehaviour mb)
            {
                if (!asset) Host.behaviours.Add(mb);
                if (activeInHierarchy) Host.Wake(mb);
            }
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public bool TryGetComponent<T>(out T component) => (component = GetComponent<T>()) != null;
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => InChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => InChildren<T>(includeInactive).ToArray();
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> result)
        {
            result.Clear();
            result.AddRange(InChildren<T>(includeInactive));
        }
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
                if (t.gameObject.ActiveChain && t.GetComponent<T>() is T c) return c;
            return default;
        }
        IEnumerable<T> InChildren<T>(bool includeInactive)
            => transform.SelfAndDescendants().Where(t => includeInactive || t.gameObject.ActiveChain).SelectMany(t => t.gameObject.GetComponents<T>());

        /// <summary>An active object by name, or by path from a root ("a/b").</summary>
        public static GameObject Find(string name)
        {
            if (name.Contains('/'))
            {
                var path = name.TrimStart('/');
                int cut = path.IndexOf('/');
                foreach (var root in Host.objects.Where(o => o.transform.parent == null && o.name == path.Substring(0, cut)))
                    if (root.transform.Find(path.Substring(cut + 1)) is Transform t && t.gameObject.activeInHierarchy) return t.gameObject;
                return null;
            }
            return Host.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }
    }
}
