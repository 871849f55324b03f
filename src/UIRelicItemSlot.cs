using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Read-only row of the owned-relic list: icon, name and the effect text, refreshed on a language
/// change.
/// </summary>
public class UIRelicItemSlot : MonoBehaviour
{
    [SerializeField] private Image relicIconImg;
    [SerializeField] private Text relicNameTxt;
    [SerializeField] private TextMeshProUGUI relicDescTxt;

    private RelicSO ownedRelic;

    private void OnEnable()
    {
        LocalizationManager.OnLocalizeEvent += RefreshText;
    }

    private void OnDisable()
    {
        LocalizationManager.OnLocalizeEvent -= RefreshText;
    }

    /// <summary>
    /// The text is built from a fresh effect instance, the same way the result screen shows an
    /// owned relic.
    /// </summary>
    public void SetOwnedRelic(RelicSO relic)
    {
        ownedRelic = relic;
        relicIconImg.sprite = relic.SpawnSprite;
        relicNameTxt.text = LocalizationManager.GetTranslation($"RelicName/Relic_Name_{relic.ID}");
        relicDescTxt.text = relic.GetFormattedDescription(relic.CreateEffectInstance());
    }

    private void RefreshText()
    {
        if (ownedRelic != null) SetOwnedRelic(ownedRelic);
    }
}
