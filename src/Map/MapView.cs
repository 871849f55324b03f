using System.Collections.Generic;
using UnityEngine;

namespace Map
{
    /// <summary>
    /// Draws the saved map as MapNodes laid out on a grid and marks which of them can be entered.
    /// </summary>
    public class MapView : MonoBehaviour
    {
        [SerializeField] private MapNode nodePrefab;
        [SerializeField] private Transform nodeParent;
        [SerializeField] private Vector2 nodeSpacing = new Vector2(150f, 150f);

        private List<MapNode> mapNodes = new List<MapNode>();

        public void ShowMap(Map map)
        {
            foreach (var mapNode in mapNodes)
                Destroy(mapNode.gameObject);
            mapNodes.Clear();

            foreach (var node in map.nodes)
            {
                MapNode mapNode = Instantiate(nodePrefab, nodeParent);
                mapNode.transform.localPosition = new Vector3(node.point.x * nodeSpacing.x, node.point.y * nodeSpacing.y, 0f);
                mapNode.SetUp(node);
                mapNodes.Add(mapNode);
            }

            SetAttainableNodes();
        }

        /// <summary>
        /// The same rule MapPlayerTracker.SelectNode checks: the first row on an empty path, the
        /// current node while it is not cleared, and its outgoing nodes once it is.
        /// </summary>
        public void SetAttainableNodes()
        {
            Map map = SingletonPass<GameDataManager>.instance.mapDataSave;

            foreach (var mapNode in mapNodes)
                mapNode.SetState(map.path.Contains(mapNode.Node.point) ? MapNode.NodeStates.Visited : MapNode.NodeStates.Locked);

            if (map.path.Count == 0)
            {
                foreach (var mapNode in mapNodes)
                {
                    if (mapNode.Node.point.y == 0)
                        mapNode.SetState(MapNode.NodeStates.Attainable);
                }
                return;
            }

            Node currentNode = map.GetNode(map.path[map.path.Count - 1]);
            if (currentNode == null)
                return;

            foreach (var mapNode in mapNodes)
            {
                bool isAttainable = map.preClearCheck
                    ? currentNode.outgoing.Contains(mapNode.Node.point)
                    : mapNode.Node == currentNode;
                if (isAttainable)
                    mapNode.SetState(MapNode.NodeStates.Attainable);
            }
        }
    }
}
