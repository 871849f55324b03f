using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A relic unlocked by a character level-up, on the result screen's new-relic panel.
/// </summary>
public class UIBRPNRListItem : MonoBehaviour
{
    [SerializeField] private Image iconImg;
    [SerializeField] private Text nameTxt;

    public void SetBRPNRListItem(RelicSO relicSO)
    {
        nameTxt.text = LocalizationManager.GetTranslation($"RelicName/Relic_Name_{relicSO.ID}");
        iconImg.sprite = relicSO.SpawnSprite;
    }
}
