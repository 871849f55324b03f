// Stand-in for TextMesh Pro's text components (TMPro.TMP_Text, TextMeshProUGUI, TMP_SpriteAsset): hold their text.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";
        public TMP_SpriteAsset spriteAsset { get; set; }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TMP_SpriteAsset : ScriptableObject
    {
    }
}
