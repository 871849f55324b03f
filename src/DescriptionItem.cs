/*
 * Fills one description row. The name text gets an inline TextMeshPro sprite tag appended when a
 * sprite asset is passed, and the body text is copied unchanged.
 */
using UnityEngine;
using TMPro;
using System.Text;

public class DescriptionItem : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI _descName;
    [SerializeField] private TextMeshProUGUI _descTxt;

    public void SetDescriptionItem(Description descInfo, TMP_SpriteAsset asset)
    {
        this._descName.spriteAsset = asset;
        
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append(descInfo.descName);
        if (asset != null)
        {
            // The sprite is looked up in the assigned asset by the enum member's name, so
            // spriteType must be set whenever an asset is passed.
            stringBuilder.Append("<sprite name=" + descInfo.spriteType.ToString() + ">");
        }
        this._descName.text = stringBuilder.ToString();
        this._descTxt.text = descInfo.descTxt;
        
    }
}
