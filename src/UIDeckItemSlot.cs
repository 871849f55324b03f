/*
 * Shows one deck entry in a deck list. Setup fills the name, description, icon and visuals from a
 * DeckData and ScrollVisualSO, and the mode decides whether hover scales the slot and whether the
 * toggle previews the upgraded text. UpdateEffectText switches between the current and the upgrade
 * description. It uses showNextDesc as the shown state and caches each text until Setup or a
 * localization change clears it. The upgrade flow can call ShowFinalUpgradeResultText and the
 * particle methods, and on enable SetDescItemList is registered with descHandler to open the extra
 * description popup.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

public class UIDeckItemSlot : UIBaseItemSlot, IPointerEnterHandler, IPointerExitHandler
{
    private DeckData deckData;
    /// <summary>
    /// Records which text is on screen; UpdateEffectText compares against it to skip redundant
    /// redraws.
    /// </summary>
    private bool showNextDesc = false;
    private DeckListMode currentMode = DeckListMode.Select;

    [SerializeField] private ParticleSystem upgradeParticle;
    [SerializeField] private ParticleSystem upgradeGlowParticle;
    [SerializeField] private AudioClip upgradeSnd;
    [SerializeField] private DescriptionHandler descHandler;

    // 성능을 위한 캐싱
    private string _cachedEffectDesc;
    private string _cachedUpgradeDesc;

    private void OnEnable()
    {
        // Subscribed here and removed in OnDisable, so only enabled slots react to language
        // changes.
        I2.Loc.LocalizationManager.OnLocalizeEvent += RefreshTexts;
        descHandler.SetDescAction(SetDescItemList);
    }

    private void OnDisable()
    {
        I2.Loc.LocalizationManager.OnLocalizeEvent -= RefreshTexts;
    }

    private void RefreshTexts()
    {
        if (deckData == null || deckData.SO == null) return;

        // 캐시 무효화
        _cachedEffectDesc = null;
        _cachedUpgradeDesc = null;

        // Upgrade mode follows the toggle, and other modes keep the last shown state. showNextDesc
        // is set to the opposite first because UpdateEffectText returns early on an unchanged
        // state, so the flip forces a redraw with new translations.
        bool currentState = (currentMode == DeckListMode.Upgrade && toggle != null) 
            ? toggle.isOn 
            : showNextDesc;

        showNextDesc = !currentState;
        UpdateEffectText(currentState);
    }

    public void Setup(DeckData deckData, ScrollVisualSO visualData, DeckListMode mode)
    {
        this.deckData = deckData;
        currentMode = mode;

        // 캐시 초기화
        _cachedEffectDesc = null;
        _cachedUpgradeDesc = null;
        // Setup shows the current-level text, so the state starts false and a following
        // UpdateEffectText(false) does nothing.
        showNextDesc = false;

        string rawName = I2.Loc.LocalizationManager.GetTranslation($"DeckName/Name_{deckData.SO.ID}");
        if (deckData.IsUpgraded) nameText.text = $"<color=#00FF00>{rawName}+</color>";
        else nameText.text = $"<color=#FFFFFF>{rawName}</color>";

        // Setup shows GetStaticEffectDesc, while later redraws use EffectDesc or UpgradeDesc.
        descText.text = deckData.SO.GetStaticEffectDesc(deckData.UpgradeLevel);
        iconImge.sprite = deckData.SO.SpawnSprite;

        if (visualData != null)
        {
            bgImg.sprite = visualData.BgSprite;
            iconImge.color = visualData.IconColor;
            lineImg.sprite = deckData.IsUpgraded ? visualData.UpgradedLineSprite : visualData.BasiclineSprite;
            lineImg.color = visualData.LineColor;
        }

        if (mode == DeckListMode.Upgrade)
        {
            // In Upgrade mode the toggle switches the slot between its current text and the
            // upgrade preview.
            toggle.onValueChanged.AddListener(delegate (bool isOn)
            {
                UpdateEffectText(isOn);
            });
        }
    }

    public DeckData GetDeckData()
    {
        return deckData;
    }

    public void AnimateIn(float duration)
    {
        transform.localScale = Vector3.zero;
        transform.DOScale(Vector3.one, duration).SetEase(Ease.OutBack);
    }

    // 캐싱이 적용된 UpdateEffectText 메서드
    public void UpdateEffectText(bool showNext)
    {
        if (showNextDesc == showNext) return; // 동일한 상태는 스킵

        showNextDesc = showNext;

        int level = deckData.UpgradeLevel;
        string rawName = I2.Loc.LocalizationManager.GetTranslation($"DeckName/Name_{deckData.SO.ID}");

        if (showNext)
        {
            // A null or empty cache means the text has not been built since the last Setup or
            // language change.
            if (string.IsNullOrEmpty(_cachedUpgradeDesc))
            {
                _cachedUpgradeDesc = deckData.SO.UpgradeDesc(level);
            }
            nameText.text = $"<color=#00FF00>{rawName}+</color>";
            descText.text = _cachedUpgradeDesc;
        }
        else
        {
            if (string.IsNullOrEmpty(_cachedEffectDesc))
            {
                _cachedEffectDesc = deckData.SO.EffectDesc(level);
            }
            nameText.text = $"<color=#FFFFFF>{rawName}</color>";
            descText.text = _cachedEffectDesc;
        }
    }

    public void ShowFinalUpgradeResultText()
    {
        int currentLevel = deckData.UpgradeLevel;
        // Builds the text from the level below UpgradeLevel. For example, level 2 shows
        // UpgradeDesc(1), and Max keeps level 0 at 0.
        int previousLevel = Mathf.Max(0, currentLevel - 1);

        string upgradeDesc = deckData.SO.UpgradeDesc(previousLevel);
        string rawName = I2.Loc.LocalizationManager.GetTranslation($"DeckName/Name_{deckData.SO.ID}");

        nameText.text = $"<color=#00FF00>{rawName}+</color>";
        descText.text = upgradeDesc;

        // Marking the upgrade text as shown makes a later UpdateEffectText(true) skip and keep
        // this text.
        showNextDesc = true;
    }

    public void SetInteractable(bool interactable)
    {
        if (Toggle != null)
        {
            Toggle.interactable = interactable;
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // The hover grow to 1.1 and the shrink back on exit only happen for an interactable toggle
        // outside ViewOnly mode.
        if (Toggle != null && Toggle.interactable && currentMode != DeckListMode.ViewOnly)
        {
            transform.DOScale(1.1f, 0.3f).SetEase(Ease.OutBack);
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (Toggle != null && Toggle.interactable && currentMode != DeckListMode.ViewOnly)
        {
            transform.DOScale(1.0f, 0.3f).SetEase(Ease.OutBack);
        }
    }

    public void PlayUpgradeParticle()
    {
        // The sound, the burst and the glow all depend on upgradeParticle being assigned.
        if (upgradeParticle != null)
        {
            AudioController.PlaySound(upgradeSnd);
            upgradeParticle.Play();
            upgradeGlowParticle.gameObject.SetActive(true);
        }
    }

    public void DeactiveGlowParticle()
    {
        upgradeGlowParticle.gameObject.SetActive(false);
    }

    public void ActiveOutline()
    {
        // Sets full alpha at once, with no fade, unlike SetSelected.
        Color outlineColor = selectedOutlineImage.color;
        outlineColor.a = 1f;
        selectedOutlineImage.color = outlineColor;
    }

    private void SetDescItemList()
    {
        // The manager object is activated before the popup opens, and the popup receives the
        // slot's current description text.
        SingletonPass<GameDataManager>
            .instance.DescManager.gameObject.SetActive(true);

        SingletonPass<GameDataManager>
            .instance.DescManager.OpenAdditionalDescriptionPopup(descHandler, transform, descText.text);
    }
}
