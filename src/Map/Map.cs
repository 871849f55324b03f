using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Map
{
    /// <summary>
    /// One floor's map as saved: its nodes, the points visited so far, and the markers of the node
    /// being played (-1 and a cleared flag mean nothing is pending).
    /// </summary>
    [Serializable]
    public class Map
    {
        public List<Node> nodes = new List<Node>();
        public List<Vector2Int> path = new List<Vector2Int>();
        public bool preClearCheck = true;
        public int preEnemyIndex = -1;
        public int preRandomEventIndex = -1;
        public string gameVersion;

        public Node GetNode(Vector2Int point)
        {
            return nodes.FirstOrDefault(node => node.point.Equals(point));
        }
    }
}
