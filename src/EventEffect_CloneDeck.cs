/*
 * Lets the player pick one scroll deck and adds a copy of it at the same upgrade level. With no
 * scroll decks it shows a message and reports failure at once. Otherwise the selection panel's
 * callback clones the picked deck, makes the clone the only entry of the event manager's deck
 * list, shows the result and reports success.
 */
using System;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;

public class EventEffect_CloneDeck : BaseMysteryEventEffect
{
    // 결과 인덱스 상수
    private const int RESULT_INDEX_SUCCESS = 0;
    /// <summary>
    /// Reported both when there is no scroll deck and when the picked deck is not backed by a
    /// ScrollSO.
    /// </summary>
    private const int RESULT_INDEX_FAILURE = 1;
    
    
    public override void Apply(Action<int?> onCompleteWithResultIndex, MysteryEventChoice choice)
    {
        // 덱 보유량 없으면 복제 실패
        List<DeckData> scrollDecks = SingletonPass<GameDataManager>.instance.PlayerDeck.GetScrollDecks();
        if(scrollDecks == null || scrollDecks.Count == 0)
        {
            // 결과 텍스트 출력
            mysteryEventUIMgr.UIMysteryEventPanel.ShowResultText("복제할 수 있는 덱이 없습니다.");

            onCompleteWithResultIndex?.Invoke(RESULT_INDEX_FAILURE);
            return;
        }
        
        // 복제할 덱을 선택하도록 출력
        mysteryEventUIMgr.UIDeckListPanel.OpenPanelSingle(scrollDecks, DeckListMode.Select, LocalizationManager.GetTranslation("CommonUI/Panel_Select_Btn"), (originalDeck) =>
        {
            ScrollSO scrollSO = originalDeck.SO as ScrollSO;
                
            // AddDeck needs a ScrollSO, so a deck backed by any other SO type ends in failure with
            // nothing added.
            if (scrollSO == null)
            {
                Debug.LogError($"복제하려는 덱 ({originalDeck.SO.DisplayName})이 ScrollSO 타입이 아닙니다.");
                onCompleteWithResultIndex?.Invoke(RESULT_INDEX_FAILURE);
                return;
            }
                
            // GameDataManager의 AddDeck을 호출하여 복제된 덱을 추가합니다.
            DeckData clonedDeck = SingletonPass<GameDataManager>.instance.AddDeck(scrollSO, originalDeck.UpgradeLevel);

            mysteryEventUIMgr.selectedDeckList = DeckListMode.ViewOnly;
            // A new list replaces the old one, so the result view shows only the clone.
            mysteryEventUIMgr.MysteryEventMgr.selectedDeckList = new List<DeckData>(){clonedDeck};
            
            Debug.Log($"덱 '{originalDeck.SO.DisplayName}' 복제 성공. 레벨: {clonedDeck.UpgradeLevel}");
            
            mysteryEventUIMgr.ShowDeckResultIfAvailable();
            
            onCompleteWithResultIndex?.Invoke(RESULT_INDEX_SUCCESS);
        });
    }
}
