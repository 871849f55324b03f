using System;
using System.Collections.Generic;
using UnityEngine;

namespace Map
{
    /// <summary>
    /// A map node: its grid point (x column, y row), its type and the points of the next row it leads
    /// to.
    /// </summary>
    [Serializable]
    public class Node
    {
        public Vector2Int point;
        public NodeType nodeType;
        public string blueprintName;
        public List<Vector2Int> outgoing = new List<Vector2Int>();
    }
}
