/*
 * Shop slot that sells the removal of one scroll from the player's deck for gold. Setup stores the
 * slot data and panels, paints the price and binds the buy button. A click with too little gold
 * opens a popup; otherwise the deck list opens in remove mode, the chosen deck is removed and
 * recorded, and the result panel's confirm callback runs HandlePurchase. HandlePurchase marks the
 * slot sold out, spends the gold and asks the shop to recolour every slot's price. Hover effects
 * run only while slot data exists and is not sold out.
 */
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 상점 UI의 스크롤 제거 슬롯 컴포넌트.
/// </summary>
public class UIShopRemoveItemSlot : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    private static readonly Color CanBuyColor = Color.green;
    private static readonly Color CannotBuyColor = Color.red;

    private ShopItemSlot currentSlot;
    public ShopItemSlot SlotData => currentSlot;

    private UISchoolShopPanel shopPanel;
    private UIRemoveScrollPanel removeScrollPanel;
    private UIResultDeckListPanel uiResultDeckPanel;

    [Header("UI")]
    [SerializeField]
    private Button buyButton;
    [SerializeField]
    private Text priceTxt;
    [SerializeField]
    private Image flameImg;
    [SerializeField]
    private Image hoverImg;
    [SerializeField]
    private GameObject soldOutPanel;
    [SerializeField]
    private GameObject contentBox;

    [Header("효과")]
    [SerializeField]
    private ParticleSystem hoverParticle;

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Sold-out or unset slots ignore hover, so the exit handler below never has to undo a
        // scale it did not start.
        if (currentSlot == null || currentSlot.IsSoldOut == true)
            return;


        hoverParticle?.Play();
        transform.DOScale(1.1f, 0.3f).SetEase(Ease.InOutSine);

        if (hoverImg != null)
        {
            // Killing the running fade first keeps a quick enter and exit from leaving two tweens
            // fading the same image in opposite directions.
            hoverImg.DOKill();
            hoverImg.DOFade(1f, 0.25f).SetEase(Ease.Linear);

            flameImg.DOKill();
            flameImg.DOFade(1f, 0.25f).SetEase(Ease.Linear);
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (currentSlot == null || currentSlot.IsSoldOut == true)
            return;

        hoverParticle?.Stop();
        transform.DOScale(1f, 0.3f).SetEase(Ease.InOutSine);
        if (hoverImg != null)
        {
            hoverImg.DOKill();
            hoverImg.DOFade(0f, 0.25f).SetEase(Ease.Linear);
            
            flameImg.DOKill();
            flameImg.DOFade(0f, 0.25f).SetEase(Ease.Linear);
        }
    }


    public void Setup(ShopItemSlot slot, UISchoolShopPanel panel, UIResultDeckListPanel resultPanel)
    {
        currentSlot = slot;
        shopPanel = panel;
        uiResultDeckPanel = resultPanel;

        priceTxt.text = slot.Price.ToString();
        buyButton.interactable = slot.IsSoldOut == false;

        RefreshPriceUI();
        BuyBtnClickEvent();
    }
    public void BuyBtnClickEvent()
    {
        // Clearing listeners before adding one keeps a single purchase handler on the button when
        // Setup runs again.
        buyButton.onClick.RemoveAllListeners();
        buyButton.onClick.AddListener(() =>
        {
            // Gold is checked only when clicked: with a price of 50 and 40 gold the popup opens
            // and nothing else happens.
            if (SingletonPass<GameDataManager>.instance.stageProgressData.gold < currentSlot.Price)
            {
                shopPanel.ActivePopup(true);
                return;
            }

            shopPanel.DeckListPanel.ActiveCancelButton();
            string btnName = LocalizationManager.GetTranslation("CommonUI/RemovePanel_Select_Btn_Remove");
            
            shopPanel.DeckListPanel.OpenPanelSingle(SingletonPass<GameDataManager>.instance.PlayerDeck.GetRemovableScrollDecks(), DeckListMode.Remove, btnName, (DeckData selectedDeck) =>
            {
                // A null selection leaves the deck, gold and slot unchanged.
                if (selectedDeck == null)
                    return;
                
                // The deck is removed and recorded as soon as it is picked, while the gold is
                // spent only later when the result panel's callback runs.
                SingletonPass<GameDataManager>.instance.RemoveDeck(selectedDeck);
                shopPanel.RecordTransaction(selectedDeck, eItemEvent.Remove);

                uiResultDeckPanel.SetupForRemoveResult(selectedDeck, () =>
                {
                    HandlePurchase();
                    uiResultDeckPanel.Hide();
                    uiResultDeckPanel.DeactiveRemoveSlotItem();
                });
            });
        });
    }

    private void HandlePurchase()
    {
        SingletonPass<GameDataManager>.instance.IncreaseRemoveUseCount();
        shopPanel.DeckListPanel.RefreshDeckCount();

        // IsSoldOut is set before Buy and the price refresh, so RefreshPriceUI keeps this button
        // disabled afterwards.
        currentSlot.IsSoldOut = true;

        shopPanel.Buy(currentSlot);
        SingletonPass<GameDataManager>.instance.TrySpendGold(currentSlot.Price);
        soldOutPanel.SetActive(true);
        contentBox.SetActive(false);
        buyButton.interactable = false;

        // Gold has just dropped, so every slot's price colour is recomputed, not just this one.
        shopPanel.RefreshAllSlotPrices();
    }

    public void RefreshPriceUI()
    {
        Color color;

        // The comparison is inclusive: 100 gold against a price of 100 shows green.
        if (SingletonPass<GameDataManager>.instance.stageProgressData.gold >= currentSlot.Price)
        {
            color = CanBuyColor;
        }
        else
        {
            color = CannotBuyColor;
        }

        priceTxt.text = currentSlot.Price.ToString();
        priceTxt.color = color;

        buyButton.interactable = currentSlot.IsSoldOut == false;
    }

    /// <summary>
    /// This path removes the chosen deck and calls Buy directly; it does not check gold, open the
    /// result panel or mark the slot sold out.
    /// </summary>
    public void OnClick_RemoveScroll()
    {
        string btnName = LocalizationManager.GetTranslation("CommonUI/RemovePanel_Select_Btn_Remove");

        shopPanel.DeckListPanel.OpenPanelSingle(SingletonPass<GameDataManager>.instance.PlayerDeck.GetRemovableScrollDecks(), DeckListMode.Remove, btnName, (DeckData selectedDeck) =>
        {
            if (selectedDeck == null)
                return;

            SingletonPass<GameDataManager>.instance.RemoveDeck(selectedDeck);
            shopPanel.Buy(currentSlot);
        });
    }
}
