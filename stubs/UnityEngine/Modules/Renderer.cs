// Stand-in for UnityEngine's renderers (Renderer, SpriteRenderer, LineRenderer, TrailRenderer, SortingLayer): they hold values, nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Material material { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public Vector2 size { get; set; }

        /// <summary>
        /// These bounds ignore rotation, while Unity's are the world box around the rotated sprite.
        /// </summary>
        public Bounds bounds
        {
            get
            {
                Vector3 s = sprite != null ? sprite.bounds.size : Vector3.zero;
                Vector3 scale = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(s.x * System.Math.Abs(scale.x), s.y * System.Math.Abs(scale.y), 0f));
            }
        }
    }

    public class LineRenderer : Renderer
    {
        readonly List<Vector3> positions = new List<Vector3>();

        public float startWidth { get; set; }
        public float endWidth { get; set; }
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public Gradient colorGradient { get; set; } = new Gradient();

        public int positionCount
        {
            get => positions.Count;
            set
            {
                while (positions.Count < value) positions.Add(Vector3.zero);
                if (positions.Count > value) positions.RemoveRange(value, positions.Count - value);
            }
        }

        public void SetPosition(int index, Vector3 position) => positions[index] = position;

        public void SetPositions(Vector3[] positions)
        {
            for (int i = 0; i < positions.Length && i < this.positions.Count; i++) this.positions[i] = positions[i];
        }
    }

    public class TrailRenderer : Renderer
    {
        public float startWidth { get; set; }

        public void Clear() { }
    }

    public static class SortingLayer
    {
        static readonly List<string> names = new List<string> { "Default" };

        /// <summary>
        /// An unknown name is added here and gets the next index, while Unity's NameToID does not
        /// create sorting layers.
        /// </summary>
        public static int NameToID(string name)
        {
            int i = names.IndexOf(name);
            if (i < 0) { names.Add(name); i = names.Count - 1; }
            return i;
        }
    }
}
