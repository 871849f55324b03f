// Stand-in for Unity UI's legacy Text (UnityEngine.UI.Text): holds its string.
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";
    }
}
