// Stand-in for the UI Effect package's component (Coffee.UIEffects.UIEffect): holds its settings.
using UnityEngine;

namespace Coffee.UIEffects
{
    public class UIEffect : MonoBehaviour
    {
        public float shadowFade { get; set; } = 1f;
    }
}
