using I2.Loc;
using System;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// 자신이 선택한 부적 한 장을 삭제하고 무작위 부적으로 교체하는 이벤트 효과.
/// </summary>
[Serializable]
public class EventEffect_RerollScroll : BaseMysteryEventEffect
{
    /// <summary>
    /// 부적 한 장을 선택하여 삭제 후 무작위로 교체
    /// </summary>
    /// <param name="onCompleteWithResultIndex">교체 완료 시 신호 전달</param>
    /// <param name="choice">현재 선택지</param>
    public override void Apply(Action<int?> onCompleteWithResultIndex, MysteryEventChoice choice)
    {
        var gameDataManager = SingletonPass<GameDataManager>.instance;
        var playerDeck = gameDataManager.PlayerDeck;
        var allScrolls = playerDeck.GetScrollDecks();

        // With no scrolls, base.Apply still runs, unlike the other empty-deck cases that only
        // invoke the callback.
        if (allScrolls.Count == 0)
        {
            this.mysteryEventUIMgr.UIMysteryEventPanel.ShowResultText("교체할 부적이 없습니다.");
            base.Apply(onCompleteWithResultIndex, choice);
            return;
        }

        // 부적 리롤할 부적 선택 패널 열기
        string selectText = LocalizationManager.GetTranslation("CommonUI/Panel_Select_Btn_Reroll");
        this.mysteryEventUIMgr.UIDeckListPanel.OpenPanelSingle(allScrolls, DeckListMode.Select, selectText, (selected) =>
        {
            // 선택 후 교체 수행
            this.ReplaceScroll(selected, onCompleteWithResultIndex);
        });
    }

    /// <summary>
    /// This removes the selected card and adds one random card from the full scroll list, which can
    /// be the same kind of card.
    /// </summary>
    private void ReplaceScroll(DeckData selected, Action<int?> onCompleteWithResultIndex)
    {
        var gameDataManager = SingletonPass<GameDataManager>.instance;
        var playerDeck = gameDataManager.PlayerDeck;

        // 선택된 부적을 MysteryEventMgr에 저장 (결과창에 표시하기 위함)
        this.mysteryEventUIMgr.MysteryEventMgr.lastRerollBeforeDeck.Add(selected);

        // 선택된 부적 삭제
        gameDataManager.RemoveDeck(selected);

        // 무작위로 교체하여 넣기
        var allRandomScrolls = gameDataManager.ScrollSOList;
        // The replacement is drawn from all scrolls, not only removable ones.
        var randomScrollSO = allRandomScrolls[Random.Range(0, allRandomScrolls.Count)];

        // The added card is stored for the result panel. The removed card goes into
        // lastRerollBeforeDeck so the panel can show before and after.
        var newDeck = gameDataManager.AddDeck(randomScrollSO, 0);

        this.mysteryEventUIMgr.MysteryEventMgr.selectedDeckList.Add(newDeck);

        this.mysteryEventUIMgr.selectedDeckList = DeckListMode.Reroll;

        // 결과 표시 (공용 로직 사용)
        this.mysteryEventUIMgr.ShowDeckResultIfAvailable(null);

        // 완료 처리
        onCompleteWithResultIndex?.Invoke(0);
    }
}
