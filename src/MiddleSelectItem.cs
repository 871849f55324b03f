/*
 * Paints a relic slot: the frame image takes a color by the relic's rarity, with an optional faded
 * variant, and the inner image takes the relic's sprite. It also exposes the slot's 2D body so
 * draw screens can push it.
 */
using UnityEngine;
using UnityEngine.UI;

public class MiddleSelectItem : MonoBehaviour
{
    [SerializeField] private Image _rarityImg;
    [SerializeField] private Image _relicImg;
    [SerializeField] private Rigidbody2D _rigid;
    
    private Color32 _commonColor = new Color32(0, 255, 17, 255);
    private Color32 _uncommonColor = new Color32(0, 207, 255, 255);
    private Color32 _rareColor = new Color32(194, 0, 255, 255);
    /// <summary>
    /// The faded variants share the RGB values of the solid ones but use alpha 120 instead of 255.
    /// </summary>
    private Color32 _commonColorTransparent = new Color32(0, 255, 17, 120);
    private Color32 _uncommonColorTransparent = new Color32(0, 207, 255, 120);
    private Color32 _rareColorTransparent = new Color32(194, 0, 255, 120);
    
    public Rigidbody2D Rigid => _rigid;

    public void SetItem(RelicSO relic, bool transparent = false)
    {
        switch (relic.Rarity)
        {
            case eObjectRarity.Common :
                _rarityImg.color = !transparent ? _commonColor : _commonColorTransparent;
                break;
            case eObjectRarity.Uncommon :
                _rarityImg.color = !transparent ? _uncommonColor : _uncommonColorTransparent;
                break;
            case eObjectRarity.Rare :
                _rarityImg.color = !transparent ? _rareColor : _rareColorTransparent;
                break;
            // Any rarity outside the three cases falls back to the Common colors.
            default:
                _rarityImg.color = !transparent ? _commonColor : _commonColorTransparent;
                break;
        }
        _relicImg.sprite = relic.SpawnSprite;
    }
}
