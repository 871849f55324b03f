// Stand-in for UnityEngine.JsonUtility over Newtonsoft: public and [SerializeField] fields only, no properties, no Object references.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings { ContractResolver = new FieldResolver() };

        /// <summary>
        /// Newtonsoft also accepts a top-level array or primitive here, which Unity's JsonUtility
        /// rejects.
        /// </summary>
        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json, settings);

        class FieldResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type type)
            {
                var members = new List<MemberInfo>();
                // Readonly fields pass this filter and are then written, unlike Unity, which skips
                // readonly fields.
                for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                    members.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && !typeof(Object).IsAssignableFrom(f.FieldType)));
                return members;
            }
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                return p;
            }
            protected override JsonObjectContract CreateObjectContract(Type type)
            {
                var c = base.CreateObjectContract(type);
                if (c.DefaultCreator == null && !type.IsAbstract) c.DefaultCreator = () => RuntimeHelpers.GetUninitializedObject(type);
                return c;
            }
        }
    }
}
