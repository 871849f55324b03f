/*
 * Handles clicks on map nodes: it checks whether the chosen node may be entered given the saved
 * path, records the move in the shared map save, and after a delay loads the scene for the node's
 * type. SelectNode validates the click, SendPlayerToNode commits the step and starts a DOTween
 * delay, EnterNode picks a scene by node type, and RandomEvent rolls an outcome for Event nodes.
 * State is shared through GameDataManager's mapDataSave and stageProgressData, while the static
 * fields keep the previous node type and the event weights. Instance is assigned in Awake, so
 * other code can reach it only after Awake has run.
 */
using System;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Map
{
    public class MapPlayerTracker : MonoBehaviour
    {
        #region Variable
        /// <summary>
        /// Type of the node entered before the current one; RandomEvent reads it to turn a shop
        /// result into a mystery event right after a Merchant node.
        /// </summary>
        private static NodeType _preNodeType = NodeType.Enemy;

        /// <summary>
        /// Per-point weights out of 100 used by RandomEvent, each multiplied by its counter in
        /// stageProgressData; a battle counter of 2 gives 28.
        /// </summary>
        private static int _randomEventBattle = 14;
        private static int _randomEventReward = 3;
        private static int _randomEventStore = 1;

        /// <summary>
        /// Copied into Locked on each committed move; while Locked is true SelectNode ignores every
        /// click.
        /// </summary>
        public bool lockAfterSelecting;
        /// <summary>
        /// Seconds between starting the swirl animation and loading the node's scene.
        /// </summary>
        public float enterNodeDelay = 1f;
        public MapManager mapManager;

        public MapView view;

        public bool Locked { get; set; }

        /// <summary>
        /// Assigned in Awake, so the last tracker to awake replaces any earlier one.
        /// </summary>
        public static MapPlayerTracker Instance;

        /// <summary>
        /// Nothing in this class sets this back to false, so one tracker instance commits at most
        /// one move.
        /// </summary>
        private bool _isBlock;

        #endregion

        private void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// With an empty path only bottom-row nodes (y == 0) are allowed; otherwise the node at the
        /// end of the path is the current one and the flag below decides the rule.
        /// </summary>
        public void SelectNode(MapNode mapNode)
        {
            if (Locked) return;

            if (SingletonPass<GameDataManager>.instance.mapDataSave.path.Count == 0)
            {
                if (mapNode.Node.point.y == 0)
                {
                    SendPlayerToNode(mapNode);
                }
                else
                {
                    PlayWarningThatNodeCannotBeAccessed();
                }
                return;
            }

            Vector2Int currentNodePoint =
                SingletonPass<GameDataManager>.instance.mapDataSave.path[SingletonPass<GameDataManager>.instance.mapDataSave.path.Count - 1];
            Node currentNode = SingletonPass<GameDataManager>.instance.mapDataSave.GetNode(currentNodePoint);
            // SendPlayerToNode clears preClearCheck when it appends a node, so while it stays
            // false the only valid choice is re-entering the node at the end of the path.
            if (!SingletonPass<GameDataManager>.instance.mapDataSave.preClearCheck)
            {
                if (mapNode.Node == currentNode)
                {
                    SendPlayerToNode(mapNode);
                }
                else
                {
                    PlayWarningThatNodeCannotBeAccessed();
                }
            }
            else
            {
                // A null current node, or a target not listed in its outgoing points, is refused.
                if (currentNode != null && currentNode.outgoing.Any(point => point.Equals(mapNode.Node.point)))
                {
                    SendPlayerToNode(mapNode);
                }
                else
                {
                    PlayWarningThatNodeCannotBeAccessed();
                }
            }
        }

        /// <summary>
        /// Re-entering the last node only sets currentNodeIndex to the path length; a new node is
        /// appended, the index becomes the new count, the flag is cleared and the map is saved.
        /// With two points on the path, appending gives index 3.
        /// </summary>
        private void SendPlayerToNode(MapNode mapNode)
        {
            if (_isBlock) return;
            _isBlock = true;

            Locked = lockAfterSelecting;

            if (!SingletonPass<GameDataManager>.instance.mapDataSave.preClearCheck &&
                SingletonPass<GameDataManager>.instance.mapDataSave.path.Count != 0)
            {
                SingletonPass<GameDataManager>.instance.stageProgressData.currentNodeIndex =
                    SingletonPass<GameDataManager>.instance.mapDataSave.path.Count;
            }
            else
            {
                SingletonPass<GameDataManager>.instance.mapDataSave.path.Add(mapNode.Node.point);
                SingletonPass<GameDataManager>.instance.stageProgressData.currentNodeIndex =
                    SingletonPass<GameDataManager>.instance.mapDataSave.path.Count;
                SingletonPass<GameDataManager>.instance.mapDataSave.preClearCheck = false;
                SingletonPass<GameDataManager>.instance.SaveMap();
            }


            // The re-entry branch also sets the index to the path count, so re-entering the third
            // node logs the stage start again.
            if (SingletonPass<GameDataManager>.instance.stageProgressData.currentNodeIndex == 3)
            {
                int index = SingletonPass<GameDataManager>.instance.CurrentCharacterSO.ID;
                
                SingletonPass<UGSAnalyticsManager>.instance.RecordLog_StartStage(index, SingletonPass<GameDataManager>.instance.stageProgressData);
            }

            // Runs after the path update so the view computes reachable nodes from the new end
            // point.
            view.SetAttainableNodes();
            mapNode.ShowSwirlAnimation();

            // An interval-only sequence acts as a timer; EnterNode runs when it completes.
            DOTween.Sequence().AppendInterval(enterNodeDelay).OnComplete(() => EnterNode(mapNode));
        }

        /// <summary>
        /// Stores the old currentNode as the previous type before overwriting it, then loads a
        /// scene per type; any type without a case throws.
        /// </summary>
        private static void EnterNode(MapNode mapNode)
        {
            Debug.Log($"Entering node: {mapNode.Node.blueprintName} of type: {mapNode.Node.nodeType}");

            _preNodeType = SingletonPass<GameDataManager>.instance.currentNode;
            SingletonPass<GameDataManager>.instance.currentNode = mapNode.Node.nodeType;
            switch (mapNode.Node.nodeType)
            {
                case NodeType.Enemy:
                    FadeSceneManager.Instance.LoadSceneWithFade("02_Battle");
                    break;
                case NodeType.EliteEnemy:
                    FadeSceneManager.Instance.LoadSceneWithFade("02_Battle");
                    break;
                case NodeType.RestSite:
                    FadeSceneManager.Instance.LoadSceneWithFade("03_RestSite");
                    break;
                case NodeType.Upgrade:
                    FadeSceneManager.Instance.LoadSceneWithFade("06_UpgradeRoom");
                    break;
                case NodeType.Treasure:
                    FadeSceneManager.Instance.LoadSceneWithFade("04_TreasureRoom");
                    break;
                case NodeType.Merchant:
                    FadeSceneManager.Instance.LoadSceneWithFade("05_SchoolShop");
                    break;
                case NodeType.Boss:

                    // If the blueprint name contains none of the three markers, currentBossIndex
                    // keeps its previous value.
                    string bossIndex = mapNode.Node.blueprintName;

                    if (bossIndex.Contains("Boss_1"))
                    {
                        SingletonPass<GameDataManager>.instance.currentBossIndex = 0;
                    }
                    else if (bossIndex.Contains("Boss_2"))
                    {
                        SingletonPass<GameDataManager>.instance.currentBossIndex = 1;
                    }
                    else if (bossIndex.Contains("Boss_3"))
                    {
                        SingletonPass<GameDataManager>.instance.currentBossIndex = 2;
                    }


                    FadeSceneManager.Instance.LoadSceneWithFade("02_Battle");
                    break;
                case NodeType.Event:
                    RandomEvent();

                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Weights are taken from the counters before they are incremented, then a 0–99 roll falls
        /// into battle, store, reward or mystery bands. With all counters at 1 the weights are 14,
        /// 1 and 3, so 0–13 is battle, 14 store, 15–17 reward and 18–99 mystery.
        /// </summary>
        private static void RandomEvent()
        {
            int randomEvent = UnityEngine.Random.Range(0, 100);

            int battlePoint = _randomEventBattle * SingletonPass<GameDataManager>.instance.stageProgressData.randomEventBattlePoint;
            int rewardPoint = _randomEventReward * SingletonPass<GameDataManager>.instance.stageProgressData.randomEventRewardPoint;
            int storePoint = _randomEventStore * SingletonPass<GameDataManager>.instance.stageProgressData.randomEventStorePoint;

            // All three counters grow on every call, including replays, so unchosen outcomes
            // become more likely over time.
            SingletonPass<GameDataManager>.instance.stageProgressData.randomEventBattlePoint++;
            SingletonPass<GameDataManager>.instance.stageProgressData.randomEventStorePoint++;
            SingletonPass<GameDataManager>.instance.stageProgressData.randomEventRewardPoint++;

            // -1 means no outcome is stored yet; once one is chosen it is stored in mapDataSave so
            // re-entering the node replays it without a new roll.
            if (SingletonPass<GameDataManager>.instance.mapDataSave.preRandomEventIndex == -1)
            {
                if (randomEvent < battlePoint)
                {
                    SingletonPass<GameDataManager>.instance.stageProgressData.randomEventBattlePoint = 1;
                    SingletonPass<GameDataManager>.instance.mapDataSave.preRandomEventIndex = 0;
                    FadeSceneManager.Instance.LoadSceneWithFade("02_Battle");
                }
                else if (randomEvent < battlePoint + storePoint)
                {
                    // After a Merchant node the store band loads the mystery event instead, and
                    // the store counter is not reset.
                    if (_preNodeType == NodeType.Merchant)
                    {
                        SingletonPass<GameDataManager>.instance.stageProgressData.expQuestData.eventNode += 1;
                        SingletonPass<GameDataManager>.instance.mapDataSave.preRandomEventIndex = 3;
                        FadeSceneManager.Instance.LoadSceneWithFade("07_MysteryEvent");
                    }
                    else
                    {
                        SingletonPass<GameDataManager>.instance.stageProgressData.randomEventStorePoint = 1;
                        SingletonPass<GameDataManager>.instance.mapDataSave.preRandomEventIndex = 1;
                        FadeSceneManager.Instance.LoadSceneWithFade("05_SchoolShop");
                    }
                }
                else if (randomEvent < battlePoint + storePoint + rewardPoint)
                {
                    SingletonPass<GameDataManager>.instance.stageProgressData.randomEventRewardPoint = 1;
                    SingletonPass<GameDataManager>.instance.mapDataSave.preRandomEventIndex = 2;
                    FadeSceneManager.Instance.LoadSceneWithFade("04_TreasureRoom");
                }
                else
                {
                    SingletonPass<GameDataManager>.instance.stageProgressData.expQuestData.eventNode += 1;
                    SingletonPass<GameDataManager>.instance.mapDataSave.preRandomEventIndex = 3;
                    FadeSceneManager.Instance.LoadSceneWithFade("07_MysteryEvent");
                }
            }
            else
            {
                // Replays the stored outcome; a value outside 0–3 loads no scene.
                switch (SingletonPass<GameDataManager>.instance.mapDataSave.preRandomEventIndex)
                {
                    // 전투 이벤트
                    case 0:
                        FadeSceneManager.Instance.LoadSceneWithFade("02_Battle");
                        break;

                    // 상점 이벤트
                    case 1:
                        FadeSceneManager.Instance.LoadSceneWithFade("05_SchoolShop");
                        break;

                    // 보상 이벤트
                    case 2:
                        FadeSceneManager.Instance.LoadSceneWithFade("04_TreasureRoom");
                        break;

                    // 미스테리 이벤트
                    case 3:
                        FadeSceneManager.Instance.LoadSceneWithFade("07_MysteryEvent");
                        break;
                }
            }
        }

        /// <summary>
        /// Refused clicks are only logged; nothing changes in state or view.
        /// </summary>
        private void PlayWarningThatNodeCannotBeAccessed()
        {
            Debug.Log("Selected node cannot be accessed");
        }
    }
}
