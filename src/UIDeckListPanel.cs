using System;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lists decks as cards for a pick: one card (select, remove, reroll), a set number of cards to
/// upgrade, or none to just look at the deck. The picks go back through the callback when confirm
/// is pressed; cancel, shown only after ActiveCancelButton, hands back nothing (null for a single
/// pick). It also keeps the deck-count label of its open button up to date.
/// </summary>
public class UIDeckListPanel : MonoBehaviour
{
    [SerializeField] private UIScrollVisual scrollVisual;
    [SerializeField] private UIDeckItemSlot itemSlotPrefab;
    [SerializeField] private Transform container;
    [SerializeField] private GameObject panelRoot;
    [SerializeField] private Button confirmBtn;
    [SerializeField] private Text confirmBtnTxt;
    [SerializeField] private Button cancelBtn;

    [Header("덱 보기 버튼")]
    [SerializeField] private Button openBtn;
    [SerializeField] private Text deckCountTxt;

    private readonly List<UIDeckItemSlot> slots = new List<UIDeckItemSlot>();
    private readonly List<DeckData> selected = new List<DeckData>();
    private int selectCount;
    private Action<List<DeckData>> onClose;

    private void Awake()
    {
        confirmBtn.onClick.AddListener(OnClickConfirm);
        cancelBtn.onClick.AddListener(() => Close(new List<DeckData>()));
        if (openBtn != null) openBtn.onClick.AddListener(OpenViewOnly);
    }

    private void Start()
    {
        RefreshDeckCount();
    }

    public void RefreshDeckCount()
    {
        if (deckCountTxt != null)
            deckCountTxt.text = SingletonPass<GameDataManager>.instance.PlayerDeck.DeckList.Count.ToString();
    }

    /// <summary>
    /// Offers a way out of the next pick; the button hides again when the panel closes.
    /// </summary>
    public void ActiveCancelButton()
    {
        cancelBtn.gameObject.SetActive(true);
    }

    public void OpenPanelSingle(List<DeckData> decks, DeckListMode mode, string btnText, Action<DeckData> onSelect)
    {
        Open(decks, mode, 1, btnText, picks => onSelect?.Invoke(picks.Count > 0 ? picks[0] : null));
    }

    /// <summary>
    /// Confirm unlocks once count cards are picked (fewer if the list is shorter); then the other
    /// cards lock until one is unpicked.
    /// </summary>
    public void OpenPanelMultiForUpgrade(List<DeckData> decks, int count, Action<List<DeckData>> onSelect)
    {
        Open(decks, DeckListMode.Upgrade, Mathf.Min(count, decks.Count), LocalizationManager.GetTranslation("CommonUI/Panel_Select_Btn"), onSelect);
    }

    private void OpenViewOnly()
    {
        ActiveCancelButton();
        Open(SingletonPass<GameDataManager>.instance.PlayerDeck.DeckList, DeckListMode.ViewOnly, 0, "", null);
    }

    private void Open(IReadOnlyList<DeckData> decks, DeckListMode mode, int count, string btnText, Action<List<DeckData>> onClose)
    {
        this.onClose = onClose;
        selectCount = count;
        selected.Clear();

        while (slots.Count < decks.Count)
        {
            var slot = Instantiate(itemSlotPrefab, container);
            slot.Toggle.onValueChanged.AddListener(isOn => OnSlotToggled(slot, isOn));
            slots.Add(slot);
        }

        for (int i = 0; i < slots.Count; i++)
        {
            slots[i].gameObject.SetActive(i < decks.Count);
            if (i >= decks.Count) continue;

            slots[i].Toggle.isOn = false;
            slots[i].Setup(decks[i], scrollVisual.GetVisualSO(decks[i].SO.Rarity), mode);
            slots[i].transform.localScale = Vector3.one;
        }

        confirmBtnTxt.text = btnText;
        confirmBtn.gameObject.SetActive(count > 0);
        RefreshSelectState();
        panelRoot.SetActive(true);
    }

    /// <summary>
    /// A single pick works like radio buttons: picking a card unpicks the one before.
    /// </summary>
    private void OnSlotToggled(UIDeckItemSlot slot, bool isOn)
    {
        DeckData deck = slot.GetDeckData();
        if (isOn)
        {
            if (selectCount == 1)
            {
                foreach (var other in slots)
                {
                    if (other != slot && other.Toggle.isOn) other.Toggle.isOn = false;
                }
            }
            if (!selected.Contains(deck)) selected.Add(deck);
        }
        else
        {
            selected.Remove(deck);
        }
        RefreshSelectState();
    }

    private void RefreshSelectState()
    {
        bool full = selected.Count >= selectCount;
        confirmBtn.interactable = selectCount > 0 && full;
        foreach (var slot in slots)
        {
            slot.SetInteractable(selectCount == 1 || (selectCount > 1 && (!full || slot.Toggle.isOn)));
        }
    }

    private void OnClickConfirm()
    {
        if (selectCount == 0 || selected.Count < selectCount) return;
        Close(new List<DeckData>(selected));
    }

    private void Close(List<DeckData> picks)
    {
        panelRoot.SetActive(false);
        cancelBtn.gameObject.SetActive(false);
        var callback = onClose;
        onClose = null;
        callback?.Invoke(picks);
    }
}
