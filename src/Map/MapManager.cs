using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Map
{
    /// <summary>
    /// Opens the map scene: shows the run's map, loading the saved one or making a new one when the
    /// run has none yet.
    /// </summary>
    public class MapManager : MonoBehaviour
    {
        [SerializeField] private MapView view;

        [Header("Generation")]
        [SerializeField] private int rowCount = 16;
        [SerializeField] private int columnCount = 5;
        [SerializeField] private int minRowWidth = 2;
        [SerializeField] private int maxRowWidth = 4;
        [SerializeField] private int bossCount = 3;
        /// <summary>
        /// Types of the middle rows, drawn with equal chance, so repeats weigh a type.
        /// </summary>
        [SerializeField] private NodeType[] randomNodeTypes =
        {
            NodeType.Enemy, NodeType.Enemy, NodeType.Enemy, NodeType.Event, NodeType.Event,
            NodeType.EliteEnemy, NodeType.Merchant, NodeType.RestSite, NodeType.Treasure, NodeType.Upgrade
        };

        private void Start()
        {
            GameDataManager gameDataManager = SingletonPass<GameDataManager>.instance;
            // The stage asset is not saved, only its index, so a resumed run gets it back here.
            gameDataManager.currentStageSO = gameDataManager.FloorSO.GetFloorStageList()[gameDataManager.stageProgressData.currentStageIndex];

            if (gameDataManager.mapDataSave != null)
            {
                ShowMap(gameDataManager);
                return;
            }

            SaveService.Load($"{gameDataManager.GetSaveKey(SaveKey.Map)}{gameDataManager.GameSlot}", (bool ok, Map map) =>
            {
                if (ok && map != null)
                {
                    gameDataManager.mapDataSave = gameDataManager.SaveDataCheck.CheckMapSaveData(map);
                }
                else
                {
                    gameDataManager.mapDataSave = GenerateMap();
                    gameDataManager.SaveMap();
                }

                ShowMap(gameDataManager);
            });
        }

        /// <summary>
        /// Once the floor's boss is cleared the run goes up a floor, with a new stage and map, and
        /// heals by the abyss level's floor heal.
        /// </summary>
        private void ShowMap(GameDataManager gameDataManager)
        {
            Map map = gameDataManager.mapDataSave;
            if (map.preClearCheck && map.path.Count > 0 && map.GetNode(map.path[map.path.Count - 1]).nodeType == NodeType.Boss)
            {
                gameDataManager.stageProgressData.currentFloor++;
                gameDataManager.currentStageSO = gameDataManager.FloorSO.GetFloorData();
                gameDataManager.stageProgressData.InitFloor(gameDataManager.currentStageSO.WeaklyCount);
                gameDataManager.mapDataSave = GenerateMap();
                gameDataManager.SaveMap();
                gameDataManager.stageProgressData.saveStats.AddCurrentHp(gameDataManager.AbyssLevelManager.FloorHeal());
                gameDataManager.SaveStageProgressData();
            }

            view.ShowMap(gameDataManager.mapDataSave);
        }

        /// <summary>
        /// Rows y = 0 .. rowCount - 1 on a grid of columnCount columns: enemies first, a rest site
        /// before the single boss node at the end, random types between. Every node leads to at
        /// least one node of the next row and every node past the first row is reached.
        /// </summary>
        private Map GenerateMap()
        {
            var map = new Map { gameVersion = Application.version };
            List<Node> previousRow = null;

            for (int y = 0; y < rowCount; y++)
            {
                bool isBossRow = y == rowCount - 1;
                IEnumerable<int> columns = isBossRow
                    ? new[] { columnCount / 2 }
                    : Enumerable.Range(0, columnCount).OrderBy(_ => Random.value).Take(Random.Range(minRowWidth, maxRowWidth + 1)).OrderBy(x => x);

                var row = new List<Node>();
                foreach (int x in columns)
                {
                    NodeType nodeType = GetNodeType(y);
                    row.Add(new Node
                    {
                        point = new Vector2Int(x, y),
                        nodeType = nodeType,
                        blueprintName = isBossRow ? $"Boss_{Random.Range(1, bossCount + 1)}" : nodeType.ToString()
                    });
                }

                if (previousRow != null)
                    Connect(previousRow, row);

                map.nodes.AddRange(row);
                previousRow = row;
            }

            return map;
        }

        private NodeType GetNodeType(int y)
        {
            if (y == rowCount - 1)
                return NodeType.Boss;
            if (y == 0)
                return NodeType.Enemy;
            if (y == rowCount - 2)
                return NodeType.RestSite;
            return randomNodeTypes[Random.Range(0, randomNodeTypes.Length)];
        }

        /// <summary>
        /// Links each node to the node at the same relative place in the other row, both ways, so
        /// the links keep left-to-right order.
        /// </summary>
        private static void Connect(List<Node> from, List<Node> to)
        {
            int lastFrom = from.Count - 1;
            int lastTo = to.Count - 1;
            for (int i = 0; i <= lastFrom; i++)
                Link(from[i], to[lastFrom == 0 ? 0 : Mathf.RoundToInt(i * lastTo / (float)lastFrom)]);
            for (int j = 0; j <= lastTo; j++)
                Link(from[lastTo == 0 ? 0 : Mathf.RoundToInt(j * lastFrom / (float)lastTo)], to[j]);
        }

        private static void Link(Node from, Node to)
        {
            if (!from.outgoing.Contains(to.point))
                from.outgoing.Add(to.point);
        }
    }
}
