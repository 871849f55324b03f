// Stand-in for UnityEngine.Object: identity, null-when-destroyed, Instantiate, Destroy and the Find family.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        string objectName = "";
        internal bool destroyed;

        public string name { get => GetName(); set => SetName(value); }
        internal virtual string GetName() => objectName;
        internal virtual void SetName(string value) => objectName = value;

        public override string ToString() => $"{name} ({GetType().FullName})";

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;

        public static T Instantiate<T>(T original) where T : Object => (T)Cloning.Instantiate(original, null, false, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Instantiate(original, parent, false);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
            => (T)Cloning.Instantiate(original, parent, worldPositionStays, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => (T)Cloning.Instantiate(original, null, true, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
            => (T)Cloning.Instantiate(original, parent, true, position, rotation);

        /// <summary>Unity destroys at the end of the frame: here at the end of the current (or next) Host.Frame.</summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            if (obj) Host.QueueDestroy(obj, t);
        }
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            // A child object marks its root as kept here, while Unity only keeps root objects and
            // warns for others.
            if (go) go.transform.root.gameObject.keepOnLoad = true;
        }

        public static T FindAnyObjectByType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static Object FindAnyObjectByType(Type type) => Host.Find(type).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => Host.Find(typeof(T)).Cast<T>().ToArray();
    }
}
