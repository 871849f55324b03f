/*
 * Lets the player pick exactly maxSelect decks to upgrade. Setup records the count, creates one
 * DeckSlot per deck inside the scroll content, registers each toggle in the group and binds the
 * button. Every toggle change counts the active toggles and, at maxSelect, broadcasts through
 * OnChangedToggleState so each slot locks or unlocks itself, while the button is enabled only at
 * that count. A click collects the selected decks' DeckData and raises OnTryUpgrade.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UpgradeUI : MonoBehaviour
{
    [SerializeField]
    private UIScrollVisual scrollVisual;

    [SerializeField]
    private Button upgradeButton;

    [SerializeField]
    private TextMeshProUGUI upgradeCountTxt;

    [SerializeField]
    private DeckSlot deckSlot;

    [SerializeField]
    private ScrollRect scrollRect;
    [SerializeField]
    private ToggleGroup toggleGroup;


    private int maxSelect;

    public event Action<bool> OnChangedToggleState;
    public event Action<List<DeckData>> OnTryUpgrade;

    public void Setup(int upgradeCount, IReadOnlyList<DeckData> playerDecks)
    {
        maxSelect = upgradeCount;

        upgradeCountTxt.text = upgradeCount.ToString();

        SetScrollView(playerDecks);

        upgradeButton.onClick.AddListener(UpgradeButtonClickEvent);
    }

    private void SetScrollView(IReadOnlyList<DeckData> playerDecks)
    {
        foreach (DeckData deckData in playerDecks)
        {
            ScrollVisualSO visualSO = scrollVisual.GetVisualSO(deckData.SO.Rarity);

            DeckSlot deckSlotInst = Instantiate(deckSlot, scrollRect.content);

            deckSlotInst.Setup(deckData, visualSO);
            // The lambda captures this iteration's slot, so each toggle reports its own slot.
            deckSlotInst.Toggle.onValueChanged.AddListener((bool isOn) => OnToggleValueChanged(isOn, deckSlotInst));

            toggleGroup.RegisterToggle(deckSlotInst.Toggle);

            // Each slot subscribes its ToggleInteractive, so one Invoke locks or unlocks every
            // unselected slot at once.
            OnChangedToggleState += deckSlotInst.ToggleInteractive;
        }

        toggleGroup.SetAllTogglesOff(true);
    }

    private void OnToggleValueChanged(bool isOn, DeckSlot deckSlot)
    {
        IEnumerable<Toggle> toggles = toggleGroup.ActiveToggles();

        // With maxSelect 2, a second selection makes this true, locking the other slots and
        // enabling the button; deselecting one makes it false and undoes both.
        bool ghost = toggles.Count() == maxSelect;

        OnChangedToggleState?.Invoke(ghost);

        upgradeButton.interactable = ghost;
    }

    private void UpgradeButtonClickEvent()
    {
        IEnumerable<Toggle> toggles = toggleGroup.ActiveToggles();

        // The count is checked again at click time, so the event is raised only with exactly
        // maxSelect decks.
        if (toggles.Count() == maxSelect)
        {
            // Disabling the button first keeps a second click from raising OnTryUpgrade again.
            upgradeButton.interactable = false;

            List<DeckData> upgradeTarget = new List<DeckData>();
            foreach (Toggle item in toggles)
            {
                // Each toggle is expected to sit on the same GameObject as its DeckSlot.
                DeckSlot deck = item.GetComponent<DeckSlot>();
                upgradeTarget.Add(deck.DeckData);
            }

            OnTryUpgrade?.Invoke(upgradeTarget);
        }
    }
}
