using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Map
{
    /// <summary>
    /// The clickable node on the map; a click asks MapPlayerTracker to travel there.
    /// </summary>
    public class MapNode : MonoBehaviour, IPointerClickHandler
    {
        public enum NodeStates
        {
            Locked,
            Visited,
            Attainable
        }

        [SerializeField] private Image image;
        [SerializeField] private Image visitedCircle;
        [SerializeField] private Color lockedColor = Color.gray;
        [SerializeField] private float swirlDuration = 0.5f;

        public Node Node { get; private set; }

        public void SetUp(Node node)
        {
            Node = node;
        }

        /// <summary>
        /// Locked nodes are greyed; visited ones show the circle.
        /// </summary>
        public void SetState(NodeStates state)
        {
            image.color = state == NodeStates.Locked ? lockedColor : Color.white;
            visitedCircle.gameObject.SetActive(state == NodeStates.Visited);
        }

        /// <summary>
        /// Draws the visited circle around the node from empty to full.
        /// </summary>
        public void ShowSwirlAnimation()
        {
            visitedCircle.gameObject.SetActive(true);
            visitedCircle.fillAmount = 0f;
            visitedCircle.DOFillAmount(1f, swirlDuration);
        }

        /// <summary>
        /// Outside the map scene (the shared map view) there is no tracker and a click does nothing.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (MapPlayerTracker.Instance != null)
                MapPlayerTracker.Instance.SelectNode(this);
        }
    }
}
