// Stand-in for Unity UI's ScrollRect (UnityEngine.UI.ScrollRect): its content and scroll position.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        public RectTransform content { get; set; }
        public float verticalNormalizedPosition { get; set; }
    }
}
