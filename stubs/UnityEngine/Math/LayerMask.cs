// Stand-in for UnityEngine.LayerMask; the layer table stands in for the project's layer settings (not shipped).
using System;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        static readonly string[] layers =
        {
            "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI",
            "Projectile", "Block", "Character", "Reflective", "ReflectiveFog", "ReflectiveWall",
        };

        public int value;

        public static int NameToLayer(string layerName) => Array.IndexOf(layers, layerName);

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            // A null array throws NullReferenceException here, where Unity throws
            // ArgumentNullException.
            foreach (string n in layerNames)
            {
                int l = NameToLayer(n);
                if (l >= 0) mask |= 1 << l;
            }
            return mask;
        }

        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
    }
}
