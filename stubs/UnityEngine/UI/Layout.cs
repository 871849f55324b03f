// Stand-in for Unity UI's layout system (UnityEngine.UI.LayoutRebuilder, LayoutElement). No layout is computed
// headless, so a rebuild has nothing to do.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public static class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
    }

    public class LayoutElement : UIBehaviour
    {
        public virtual bool ignoreLayout { get; set; }
    }
}
