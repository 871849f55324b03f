// Stand-in for UnityEngine.U2D.Animation's sprite swap components (SpriteLibrary, SpriteResolver).
namespace UnityEngine.U2D.Animation
{
    public class SpriteLibraryAsset : ScriptableObject
    {
        // No sprite art ships: each lookup gives a blank placeholder named after its label.
        public Sprite GetSprite(string category, string label) => new Sprite { name = label };
    }

    public class SpriteLibrary : Behaviour
    {
        public SpriteLibraryAsset spriteLibraryAsset { get; set; }
    }

    public class SpriteResolver : Behaviour
    {
        string category, label;

        public bool SetCategoryAndLabel(string category, string label)
        {
            this.category = category;
            this.label = label;
            return true;
        }

    }
}
