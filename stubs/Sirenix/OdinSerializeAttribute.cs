// Stand-in for Odin's serializer attribute (Sirenix.Serialization.OdinSerializeAttribute): a marker only.
using System;

namespace Sirenix.Serialization
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class OdinSerializeAttribute : Attribute
    {
    }
}
