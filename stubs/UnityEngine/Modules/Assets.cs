// Stand-in for UnityEngine's asset types: Sprite, Texture2D, Material, Shader (blank placeholders holding values).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object
    {
        public Rect rect { get; set; }
        public float pixelsPerUnit { get; set; } = 100f;
        /// <summary>
        /// Always centered at the origin; Unity shifts it by the pivot.
        /// </summary>
        public Bounds bounds => new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f));
    }

    public enum TextureFormat { RGBA32 = 4 }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// Discards data, unlike Unity, which copies it in.
        /// </summary>
        public void LoadRawTextureData(byte[] data) { }

        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Never null; Unity gives null for unknown names.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Material(Shader shader) { this.shader = shader; name = shader?.name; }

        public Shader shader { get; set; }

        public void SetFloat(string name, float value) => floats[name] = value;
        public void SetColor(string name, Color value) => colors[name] = value;
        public Color GetColor(string name) => colors.TryGetValue(name, out Color c) ? c : Color.white;
    }
}
