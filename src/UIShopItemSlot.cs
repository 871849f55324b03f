/*
 * Drives one shop slot's UI. Setup takes a ShopItemSlot data object and runs its price through the
 * abyss level manager. It then shows scroll or relic visuals, the localized name and description,
 * and a price colored by whether current gold covers it. The buy button listener opens a popup
 * when gold is short; otherwise HandlePurchase spends gold, adds the item to game data, records it
 * on the shop panel and marks the slot sold out. Hover scales the slot and plays particles, and
 * language changes re-run the text refresh while the slot is enabled. Setup must run first,
 * because the other methods read currentSlot and shopPanel.
 */
using I2.Loc;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


//상점 아이템 UI 통합 로직
//현재 상점 정확히 들어가면 아이템 나와있는 칸
public class UIShopItemSlot : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    #region 참조 오브젝트
    [Header("부적 이미지")]
    [SerializeField] protected Image scrollIconImg;
    [SerializeField] protected Image itemBg_Img;
    [SerializeField] protected Image itemLine_Img;
    [Header("레어 스크롤 전용 배경")]
    [SerializeField] Sprite rareScrollBgSprite;
    [Header("유물 이미지")]
    [SerializeField] protected Image relicIconImg;

    [Header("이름 및 설명")]
    [SerializeField] protected Text nameTxt;
    [SerializeField] protected TextMeshProUGUI descriptionTxt;

    [Header("일반 가격")]
    [SerializeField] GameObject originPricePanel;
    [SerializeField] Text priceTxt;

    [Header("세일 가격")]
    [SerializeField] GameObject salePricePanel;
    [SerializeField] Text saleOriginalTxt;
    [SerializeField] Text saleDiscountTxt;

    [SerializeField] protected GameObject discountPanel;
    [SerializeField] protected GameObject soldOutPanel;

    [SerializeField] protected Button buyButton;

    [Header("구분용 오브젝트")]
    [SerializeField] GameObject contentBox;
    [SerializeField] GameObject deckObject;
    [SerializeField] GameObject relicObject;

    [Header("효과 오브젝트")]
    [SerializeField] GameObject salePanel;
    [SerializeField] GameObject rareEffect;
    [SerializeField] ParticleSystem normalHoverParticle;
    [SerializeField] ParticleSystem rareHoverParticle;
    [SerializeField] ParticleSystem purchaseParticle;

    [SerializeField] DescriptionHandler descHandler;

    /// <summary>
    /// Setup writes the adjusted price back into this object, so it is the shared price source for
    /// display, the gold check and spending.
    /// </summary>
    protected ShopItemSlot currentSlot;
    public ShopItemSlot SlotData => currentSlot;
    protected UISchoolShopPanel shopPanel;
    #endregion
    readonly static Color CanBuyColor = Color.green;
    readonly static Color CannotBuyColor = Color.red;
    private void OnEnable()
    {
        // Subscribing here and unsubscribing in OnDisable keeps a hidden slot from receiving
        // language-change callbacks.
        LocalizationManager.OnLocalizeEvent += RefreshTexts;
        // Registers SetDescItemList with the description handler again on every enable.
        descHandler.SetDescAction(SetDescItemList);
    }
    private void OnDisable()
    {
        LocalizationManager.OnLocalizeEvent -= RefreshTexts;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // 이미 품절이면 연출 X
        if (currentSlot != null && currentSlot.IsSoldOut) return;

        // 레어 보장 슬롯이면 rareHoverParticle, 아니면 normalHoverParticle
        if (currentSlot.IsRareGuarantee && rareHoverParticle != null)
        {
            rareHoverParticle.Play();
        }
        else if (normalHoverParticle != null)
        {
            normalHoverParticle.Play();
        }

        // Grows the slot to 1.1 over 0.3 seconds, and OnPointerExit tweens it back to 1.
        transform
            .DOScale(1.1f, 0.3f)
            .SetEase(Ease.OutBack);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        // 품절이면 연출·복귀 X
        if (currentSlot != null && currentSlot.IsSoldOut) return;

        // 두 파티클 모두 멈추기
        normalHoverParticle?.Stop();
        // Both particle systems are stopped because either one may be the one playing.
        rareHoverParticle?.Stop();

        transform
            .DOScale(1f, 0.3f)
            .SetEase(Ease.OutBack);
    }
    void RefreshTexts()
    {
        // The localization event can fire before Setup, so an empty slot returns here.
        if (currentSlot == null || currentSlot.Item == null)
            return;

        switch (currentSlot.Kind)
        {
            case ShopItemSlot.SlotKind.Scroll:

                nameTxt.text = LocalizationManager.GetTranslation(
                $"DeckName/Name_{currentSlot.Item.Id}");
                // A scroll's description comes straight from the item, while a relic's uses keys
                // built from its Id, e.g. Id 5 gives "RelicName/Relic_Name_5".
                descriptionTxt.text = currentSlot.Item.Description;
                break;

            case ShopItemSlot.SlotKind.Relic:
                nameTxt.text = LocalizationManager.GetTranslation(
                $"RelicName/Relic_Name_{currentSlot.Item.Id}");
                descriptionTxt.text = LocalizationManager.GetTranslation(
                $"RelicDesc/Relic_Desc_{currentSlot.Item.Id}");
                break;
        }
    }

    public virtual void Setup(ShopItemSlot slot, UISchoolShopPanel shopPanel, ScrollVisualSO visualSO)
    {
        // Each call feeds the current Price in, so calling Setup again on the same slot object
        // adjusts the already adjusted value.
        slot.Price = SingletonPass<GameDataManager>.instance.AbyssLevelManager.SchoolShopPrice(slot.Price);
        currentSlot = slot;
        this.shopPanel = shopPanel;

        soldOutPanel.SetActive(slot.IsSoldOut);
        discountPanel.SetActive(slot.IsDiscounted);
        rareEffect.SetActive(slot.IsRareGuarantee);

        // RefreshPriceUI and RefreshTexts read currentSlot, so they run after it is assigned.
        RefreshPriceUI();
        RefreshTexts();
        switch (slot.Kind)
        {
            case ShopItemSlot.SlotKind.Scroll:
                deckObject.SetActive(true);
                relicObject.SetActive(false);
                scrollIconImg.gameObject.SetActive(true);
                relicIconImg.gameObject.SetActive(false);

                if (slot.Item.Rarity == eObjectRarity.Rare)
                {
                    itemBg_Img.sprite = rareScrollBgSprite;
                }
                else
                {
                    itemBg_Img.sprite = visualSO.BgSprite;
                }
                scrollIconImg.sprite = slot.Item.Icon;
                // Rare scrolls swap only the background; icon color and line still come from
                // visualSO.
                scrollIconImg.color = visualSO.IconColor;
                itemLine_Img.color = visualSO.LineColor;
                itemLine_Img.sprite = visualSO.BasiclineSprite;

                break;

            case ShopItemSlot.SlotKind.Relic:
                deckObject.SetActive(false);
                relicObject.SetActive(true);
                scrollIconImg.gameObject.SetActive(false);
                relicIconImg.gameObject.SetActive(true);

                relicIconImg.sprite = slot.Item.Icon;
                break;
        }

        buyButton.interactable = !slot.IsSoldOut;

        // 구매 버튼 클릭 시 처리
        BuyBtnClickEvent();
    }

    /// <summary>
    /// (골드 정보 변경 시)
    /// </summary>
    public void RefreshPriceUI()
    {
        int currentGold = SingletonPass<GameDataManager>.instance.stageProgressData.gold;
        // The comparison uses >=, so gold 120 against price 120 shows green and gold 100 shows
        // red.
        bool canAfford = currentGold >= currentSlot.Price;
        Color signalPriceColor = canAfford ? CanBuyColor : CannotBuyColor;

        if (currentSlot.IsDiscounted)
        {
            originPricePanel.SetActive(false);
            salePricePanel.SetActive(true);

            // On sale, the original price stays white and only the discounted price gets the
            // affordability color.
            saleOriginalTxt.text = currentSlot.OriginalPrice.ToString();
            saleOriginalTxt.color = Color.white;
            saleDiscountTxt.text = currentSlot.Price.ToString();
            saleDiscountTxt.color = signalPriceColor;
        }
        else
        {
            originPricePanel.SetActive(true);
            salePricePanel.SetActive(false);
            priceTxt.text = currentSlot.Price.ToString();
            priceTxt.color = signalPriceColor;
        }
        buyButton.interactable = !currentSlot.IsSoldOut;
    }
    protected virtual void BuyBtnClickEvent()
    {
        buyButton.onClick.RemoveAllListeners();
        // The lambda reads currentSlot when clicked, so it always acts on the slot from the latest
        // Setup.
        buyButton.onClick.AddListener(() =>
        {
            // 골드 부족하면 팝업
            if (SingletonPass<GameDataManager>.instance.stageProgressData.gold < currentSlot.Price)
            {
                shopPanel.ActivePopup(true);
                return;
            }
            HandlePurchase();
        });
    }
    public void HandlePurchase()
    {
        // Stops a second purchase of a slot that is already sold out.
        if (currentSlot == null || currentSlot.IsSoldOut) return;

        // 1) 골드 지출
        SingletonPass<GameDataManager>.instance.TrySpendGold(currentSlot.Price);

        // 2) 아이템 종류에 따른 분기 처리
        switch (currentSlot.Item)
        {
            case ScrollSO scroll:
                DeckData newDeck = SingletonPass<GameDataManager>.instance.AddDeck(scroll);
                // The recorded transaction holds the new DeckData returned by AddDeck, not the
                // ScrollSO.
                shopPanel.RecordTransaction(newDeck, eItemEvent.Buy);
                break;

            case RelicSO relic:
                shopPanel.RecordTransaction(relic, eItemEvent.Buy);

                // 예: 특정 유물 효과 처리 (GainAndUpgrade 등)
                if (relic.Effect is GainAndUpgradeScrollsEffect GainAndUpgrade)
                {
                    // Relics with GainAndUpgradeScrollsEffect go to the shop panel's handler
                    // instead of the AddRelic path below.
                    shopPanel.HandleSpecialRelicPurchase(GainAndUpgrade, relic);
                }
                else
                {
                    // Other relics are added to game data and acquired by the relic manager, whose
                    // runtime relic is passed to the relic UI before the HP-changed notification.
                    SingletonPass<GameDataManager>.instance.AddRelic(relic);
                    var runtimeRelic = shopPanel.RelicInventory.RelicMgr.AcquireRelic(relic);
                    shopPanel.RefreshRelicUI(runtimeRelic);
                    InfoUIEventDispatcher.NotifyHpChanged();
                }
                break;
        }

        // 3) 공통 처리 (파티클, 오디오, UI 비활성 등)
        purchaseParticle?.Play();
        // The shop panel is told about the purchase after the item-specific handling has finished.
        shopPanel.Buy(currentSlot);
        AudioController.PlaySound(AudioController.Sounds.itemBuy);

        soldOutPanel.SetActive(true);
        var rect = soldOutPanel.transform;
        // The sold-out stamp starts at twice its size and shrinks to normal over 0.3 seconds.
        rect.localScale = Vector3.one * 2f;
        rect.DOScale(Vector3.one, 0.3f)
            .SetEase(Ease.OutBack);
        contentBox.SetActive(false);

        // Kills any hover tween and resets the scale, since sold-out slots skip the pointer-exit
        // shrink.
        transform.DOKill();
        transform.localScale = Vector3.one;

        buyButton.interactable = false;
    }

    private void SetDescItemList()
    {
        // DescManager's object is activated before the popup opens, and it receives the
        // description text currently shown.
        SingletonPass<GameDataManager>.instance.DescManager.gameObject.SetActive(true);
        SingletonPass<GameDataManager>.instance.DescManager.OpenAdditionalDescriptionPopup(descHandler, transform, descriptionTxt.text);
    }
}
