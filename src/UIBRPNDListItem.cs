using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A scroll unlocked by a character level-up, on the result screen's new-scroll panel.
/// </summary>
public class UIBRPNDListItem : MonoBehaviour
{
    [SerializeField] private Image bgImg;
    [SerializeField] private Image lineImg;
    [SerializeField] private Image iconImg;
    [SerializeField] private Text nameTxt;

    public void SetBRPNDListItem(ScrollSO scrollSO, ScrollVisualSO visualData)
    {
        nameTxt.text = LocalizationManager.GetTranslation($"DeckName/Name_{scrollSO.ID}");
        iconImg.sprite = scrollSO.SpawnSprite;
        bgImg.sprite = visualData.BgSprite;
        lineImg.sprite = visualData.BasiclineSprite;
        iconImg.color = visualData.IconColor;
        lineImg.color = visualData.LineColor;
    }
}
