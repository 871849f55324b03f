// Part of the UnityEngine.Object stand-in: Instantiate's copy of objects and hierarchies, field by field as Unity's serializer does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Cloning
    {
        static readonly Assembly stubs = typeof(Object).Assembly;
        static readonly Type[] core = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(ScriptableObject), typeof(object) };
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (original is null) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<Object, Object>();
            if (!(original is GameObject) && !(original is Component))
            {
                var copy = (Object)New(original.GetType());
                map[original] = copy;
                CopyFields(original, copy, map, 0);
                copy.name = original.name + "(Clone)";
                Host.Send(copy, "Awake");
                Host.Send(copy, "OnEnable");
                return copy;
            }
            var source = (original as GameObject ?? ((Component)original).gameObject).transform;
            var root = CloneTree(source, map);
            foreach (var pair in map.ToArray())
                if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map, 0);
            root.gameObject.name = source.name + "(Clone)";
            if (parent != null)
            {
                root.parentT = parent;
                parent.children.Add(root);
            }
            if (position.HasValue) root.SetPositionAndRotation(position.Value, rotation.Value);
            else if (parent == null || worldPositionStays) root.SetPositionAndRotation(source.position, source.rotation);
            foreach (var t in root.SelfAndDescendants())
            {
                if (parent != null && parent.gameObject.asset) { t.gameObject.asset = true; continue; }
                Host.objects.Add(t.gameObject);
                Host.behaviours.AddRange(t.gameObject.components.OfType<MonoBehaviour>());
            }
            if (root.gameObject.activeInHierarchy) Host.ActiveChanged(root.gameObject, true);
            return map[original];
        }

        static Transform CloneTree(Transform source, Dictionary<Object, Object> map)
        {
            var from = source.gameObject;
            var go = new GameObject(false) { name = from.name, tag = from.tag, layer = from.layer, active = from.active };
            var t = (Transform)New(source.GetType());
            go.SetTransform(t);
            t.localPosition = source.localPosition;
            t.localRotation = source.localRotation;
            t.localScale = source.localScale;
            map[from] = go;
            map[source] = t;
            foreach (var c in from.components.Where(c => !(c is Transform)))
            {
                var copy = (Component)New(c.GetType());
                copy.owner = go;
                if (c is Behaviour b) ((Behaviour)copy).isEnabled = b.isEnabled;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (var child in source.children)
            {
                var ct = CloneTree(child, map);
                ct.parentT = t;
                t.children.Add(ct);
            }
            return t;
        }

        static object New(Type type)
            => type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);

        static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            foreach (var f in Fields(from.GetType()))
            {
                var value = CloneValue(f.GetValue(from), map, depth, f.DeclaringType.Assembly == stubs, out bool skip, f.IsDefined(typeof(SerializeReference)));
                if (!skip) f.SetValue(to, value);
            }
        }

        /// <summary>The game's serialized fields (public or [SerializeField], not readonly/[NonSerialized]), and every field of the stand-ins' own types.</summary>
        static FieldInfo[] Fields(Type type)
        {
            if (fieldCache.TryGetValue(type, out var fields)) return fields;
            var list = new List<FieldInfo>();
            for (var t = type; !core.Contains(t); t = t.BaseType)
                list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(f => !typeof(Delegate).IsAssignableFrom(f.FieldType) && (t.Assembly == stubs
                        || (f.IsPublic || f.IsDefined(typeof(SerializeField)) || f.IsDefined(typeof(SerializeReference))) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)))));
            return fieldCache[type] = list.ToArray();
        }

        /// <summary>Objects stay references (remapped into the copy), plain serializable data (any class under [SerializeReference]) is copied deep.</summary>
        static object CloneValue(object value, Dictionary<Object, Object> map, int depth, bool stubsField, out bool skip, bool byReference = false)
        {
            skip = false;
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var mapped) ? mapped : o;
                case string _: return value;
                case Delegate _: skip = true; return null;
                // A UnityEvent comes back as a new empty event, so its listeners are not carried
                // into the copy, while Unity's Instantiate copies the serialized persistent
                // listeners.
                case UnityEventBase _: return New(value.GetType());
            }
            var type = value.GetType();
            // A struct is copied whole whether or not it is [Serializable], and Object references
            // inside it are shared rather than remapped; Unity's serializer leaves a
            // non-serializable custom struct at its default.
            if (type.IsValueType) return value;
            bool system = type.Namespace != null && type.Namespace.StartsWith("System");
            if (depth > 10 || system && !stubsField && !(value is IList) || !system && !type.IsArray && !byReference && type.Assembly != stubs && !type.IsDefined(typeof(SerializableAttribute), false))
            {
                skip = true;
                return null;
            }
            if (value is Array array)
            {
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CloneValue(array.GetValue(i), map, depth + 1, stubsField, out _, byReference), i);
                return copy;
            }
            if (value is IList list && type.IsGenericType)
            {
                var copy = (IList)New(type);
                foreach (var item in list) copy.Add(CloneValue(item, map, depth + 1, stubsField, out _, byReference));
                return copy;
            }
            if (value is IDictionary dict)
            {
                var copy = (IDictionary)New(type);
                foreach (DictionaryEntry e in dict) copy[CloneValue(e.Key, map, depth + 1, stubsField, out _)] = CloneValue(e.Value, map, depth + 1, stubsField, out _);
                return copy;
            }
            if (system) return value;
            var clone = New(type);
            CopyFields(value, clone, map, depth + 1);
            return clone;
        }
    }
}
