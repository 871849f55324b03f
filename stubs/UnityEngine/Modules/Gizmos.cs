// Stand-in for UnityEngine.Gizmos (editor scene-view drawing: nothing is drawn).
using System;

namespace UnityEngine
{
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawLineList(ReadOnlySpan<Vector3> points) { }
    }
}
