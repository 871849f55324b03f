/*
 * Shows one deck as a selectable toggle card in the upgrade list. Setup fills the name, sprites
 * and colours from the deck data and visual settings, then subscribes to the toggle, so it must
 * run before the toggle changes because the handler reads deckData. Turning the toggle on shows
 * the outline, previews the effect text at the next upgrade level and scales the card up; turning
 * it off reverts all three.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


public class DeckSlot : MonoBehaviour
{
    [SerializeField]
    private Toggle toggle;

    [SerializeField]
    private GameObject outline;

    [Header("덱 정보")]
    [SerializeField]
    private TextMeshProUGUI deckName;
    [SerializeField]
    private TextMeshProUGUI deckDesc;

    [SerializeField]
    private Image deckBgImg;
    [SerializeField]
    private Image deckLineImg;
    [SerializeField]
    private Image deckIcon;

    private DeckData deckData;
    public DeckData DeckData => deckData;
    public Toggle Toggle => toggle;

    public void Setup(DeckData deckData, ScrollVisualSO visualSO)
    {
        this.deckData = deckData;

        deckName.text = deckData.SO.DisplayName;

        deckBgImg.sprite = visualSO.BgSprite;
        deckLineImg.sprite = visualSO.BasiclineSprite;
        deckIcon.sprite = deckData.SO.SpawnSprite;

        deckIcon.color = visualSO.IconColor;
        deckLineImg.color = visualSO.LineColor;

        EffectDescByLevel(deckData.UpgradeLevel);

        toggle.onValueChanged.AddListener(OnClickToggleEvent);
    }

    private void EffectDescByLevel(int level)
    {
        deckDesc.text = deckData.SO.EffectDesc(level);
    }


    private void OnClickToggleEvent(bool isOn)
    {
        outline.SetActive(isOn);

        // Selecting previews the upgraded effect: with UpgradeLevel 2 the text shows
        // EffectDesc(3), and deselecting shows EffectDesc(2) again.
        int level = isOn ? deckData.UpgradeLevel + 1: deckData.UpgradeLevel;
        EffectDescByLevel(level);

        if (isOn == true)
        {
            transform.DOScale(1.03f, 0.2f).SetEase(Ease.InOutSine);
        }
        else
        {
            transform.DOScale(1f, 0.2f).SetEase(Ease.InOutSine);
        }
    }

    /// <summary>
    /// Only unselected slots change, so selected ones stay clickable and can be deselected; passing
    /// true locks every unselected slot and false unlocks them.
    /// </summary>
    public void ToggleInteractive(bool on)
    {
        if (toggle.isOn == false)
        {
            toggle.interactable = !on;
        }
    }
}
