/*
 * Fills one summary row: the scroll's localized name, shown in green with a trailing plus when
 * IsUpgraded holds for the given level, the copy count as an x before the number (3 gives x3), and
 * the icon sprite, then the background, icon tint and line from the rarity look.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Row of the run's deck summary: one scroll with its look, upgrade mark and number of copies.
/// </summary>
public class UIResultDeckItem : MonoBehaviour
{
    [SerializeField] private Image bgImg;
    [SerializeField] private Image iconImg;
    [SerializeField] private Image lineImg;
    [SerializeField] private Text nameTxt;
    [SerializeField] private Text countTxt;

    public void Setup(SpawnableSO so, int count, int upgradeLevel, ScrollVisualSO visualData)
    {
        bool isUpgraded = so.IsUpgraded(upgradeLevel);
        string name = LocalizationManager.GetTranslation($"DeckName/Name_{so.ID}");
        nameTxt.text = isUpgraded ? $"<color=#00FF00>{name}+</color>" : name;
        countTxt.text = $"x{count}";
        iconImg.sprite = so.SpawnSprite;

        // A null look leaves the background, icon color and line as they were.
        if (visualData != null)
        {
            bgImg.sprite = visualData.BgSprite;
            iconImg.color = visualData.IconColor;
            lineImg.sprite = isUpgraded ? visualData.UpgradedLineSprite : visualData.BasiclineSprite;
            lineImg.color = visualData.LineColor;
        }
    }
}
