// Stand-in for UnityEngine.Transform and RectTransform: hierarchy, siblings, local and world position/rotation/scale.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 localPos;
        Quaternion localRot = Quaternion.identity;
        Vector3 localScl = Vector3.one;

        public Vector3 localPosition { get => localPos; set => localPos = value; }
        public Quaternion localRotation { get => localRot; set => localRot = value; }
        public Vector3 localScale { get => localScl; set => localScl = value; }
        public Vector3 localEulerAngles { get => localRot.eulerAngles; set => localRot = Quaternion.Euler(value); }

        public Vector3 position
        {
            get => parentT == null ? localPos : parentT.TransformPoint(localPos);
            set => localPos = parentT == null ? value : parentT.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => parentT == null ? localRot : parentT.rotation * localRot;
            set => localRot = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => parentT == null ? localScl : Vector3.Scale(parentT.lossyScale, localScl);
        public Vector3 right => rotation * Vector3.right;

        public void SetPositionAndRotation(Vector3 position, Quaternion rotation)
        {
            this.position = position;
            this.rotation = rotation;
        }
        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var s = lossyScale;
            var v = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
        }
        public void Rotate(Vector3 eulers) => localRot = localRot * Quaternion.Euler(eulers);

        public Transform parent { get => parentT; set => SetParent(value, true); }
        public Transform root => parentT == null ? this : parentT.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        /// <summary>Iterates over a copy, so children may be destroyed or moved while looping.</summary>
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
        internal IEnumerable<Transform> SelfAndDescendants() => new[] { this }.Concat(children.ToArray().SelectMany(c => c.SelfAndDescendants()));

        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
                if ((t = t.children.FirstOrDefault(c => c.name == part)) == null) return null;
            return t;
        }

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            // Only the object itself is refused as a parent here, while Unity also refuses a
            // parent that is one of its own descendants.
            if (ReferenceEquals(p, this)) return;
            Vector3 pos = position, scl = lossyScale;
            Quaternion rot = rotation;
            bool was = owner.activeInHierarchy;
            parentT?.children.Remove(this);
            parentT = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                var ps = p == null ? Vector3.one : p.lossyScale;
                localScl = new Vector3(ps.x == 0 ? 0 : scl.x / ps.x, ps.y == 0 ? 0 : scl.y / ps.y, ps.z == 0 ? 0 : scl.z / ps.z);
            }
            if (p != null && p.owner.asset && !owner.asset) Host.MakeAsset(owner);
            if (was != owner.activeInHierarchy) Host.ActiveChanged(owner, !was);
        }
        public void DetachChildren()
        {
            foreach (var c in children.ToArray()) c.SetParent(null);
        }

        List<Transform> Siblings => parentT?.children;
        /// <summary>
        /// Root transforms always give 0 and ignore SetSiblingIndex here, while Unity orders them
        /// among the scene's root objects.
        /// </summary>
        public int GetSiblingIndex() => Siblings?.IndexOf(this) ?? 0;
        public void SetSiblingIndex(int index)
        {
            if (Siblings == null) return;
            Siblings.Remove(this);
            Siblings.Insert(Mathf.Clamp(index, 0, Siblings.Count), this);
        }
        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        /// <summary>Hands parent, children and local values to a replacing transform (AddComponent&lt;RectTransform&gt;).</summary>
        internal void MoveTo(Transform t)
        {
            t.parentT = parentT;
            if (parentT != null) parentT.children[parentT.children.IndexOf(this)] = t;
            t.children.AddRange(children);
            foreach (var c in children) c.parentT = t;
            children.Clear();
            t.localPos = localPos;
            t.localRot = localRot;
            t.localScl = localScl;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
        /// <summary>
        /// anchoredPosition is just localPosition here, while in Unity it is measured from the
        /// anchor reference point.
        /// </summary>
        public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
        public Vector2 offsetMin
        {
            get => anchoredPosition - sizeDelta * 0.5f;
            set
            {
                var d = value - offsetMin;
                sizeDelta -= d;
                anchoredPosition += d * 0.5f;
            }
        }
        public Vector2 offsetMax
        {
            get => anchoredPosition + sizeDelta * 0.5f;
            set
            {
                var d = value - offsetMax;
                sizeDelta += d;
                anchoredPosition += d * 0.5f;
            }
        }
        /// <summary>
        /// The rect is always centred here, as with a 0.5 pivot, while Unity shifts it for other
        /// pivots and adds the anchor span to sizeDelta.
        /// </summary>
        public Rect rect => new Rect(-sizeDelta.x * 0.5f, -sizeDelta.y * 0.5f, sizeDelta.x, sizeDelta.y);
    }
}
