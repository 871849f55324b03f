using I2.Loc;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 부적 한 장을 선택하여 N% 확률로 강화하고, 나머지 확률로 삭제하는 이벤트 효과.
/// </summary>
public class EventEffect_UpgradeOrRemoveScroll : BaseMysteryEventEffect
{
    private const int SELECT_COUNT = 1;

    // 강화 성공 확률
    [SerializeField] private float successPercent = 50f;

    public override void Apply(Action<int?> onCompleteWithResultIndex, MysteryEventChoice choice)
    {
        var gameDataManager = SingletonPass<GameDataManager>.instance;

        // 강화가 가능한 덱만 불러오기
        var playerDeck = gameDataManager.PlayerDeck;
        var allScrolls = playerDeck.GetUpgradeableDecks();

        if (allScrolls.Count == 0)
        {
            this.mysteryEventUIMgr.UIMysteryEventPanel.ShowResultText("강화할 수 있는 부적이 없습니다.");
            onCompleteWithResultIndex?.Invoke(0);
            return;
        }

        // 강화 대상 부적 선택 패널 열기 (강화/제거는 '선택'과 동일)
        string deckListText = LocalizationManager.GetTranslation("CommonUI/Panel_Select_Btn");
        
        // When the panel returns null, index 0 is reported and nothing is upgraded or removed.
        this.mysteryEventUIMgr.UIDeckListPanel.OpenPanelSingle(allScrolls, DeckListMode.Select, deckListText, (selected) =>
        {
            var _choice = choice;
            if (selected == null)
            {
                onCompleteWithResultIndex?.Invoke(0);
                return;
            }

            // 확률 계산: 강화 확률에 당첨되었는지
            if (UnityEngine.Random.Range(0f, 100f) < this.successPercent)
            {
                // 성공 로직: 강화 실행
                TryUpgrade(selected, onCompleteWithResultIndex, _choice);
            }
            else
            {
                // 실패 로직: 부적 삭제 실행
                TryRemove(selected, onCompleteWithResultIndex, _choice);
            }
        });
    }

    private void TryUpgrade(DeckData selected, Action<int?> onCompleteWithResultIndex, MysteryEventChoice choice)
    {
        Debug.Log($"미지 이벤트: 부적 강화 성공! {selected.SO.DisplayName}");

        // 실제 강화 수행
        selected.Upgrade();

        this.mysteryEventUIMgr.selectedDeckList = DeckListMode.Upgrade;

        // 결과 UI에 표시될 덱 리스트 저장
        this.mysteryEventUIMgr.MysteryEventMgr.selectedDeckList = new List<DeckData> { selected };

        // 덱 결과창 표시
        this.mysteryEventUIMgr.ShowDeckResultIfAvailable(() =>
        {
            // 덱 결과창이 닫힐 때 호출되어, 미지 이벤트에게 '강화 성공'을 알립니다.
            onCompleteWithResultIndex?.Invoke(0);
        });
    }

    private void TryRemove(DeckData selected, Action<int?> onCompleteWithResultIndex, MysteryEventChoice choice)
    {
        Debug.Log($"미지 이벤트: 부적 제거 성공! {selected.SO.DisplayName}");

        this.mysteryEventUIMgr.selectedDeckList = DeckListMode.Remove;
        // 제거된 덱을 MysteryEventMgr에 저장 (결과창에 표시하기 위함)
        this.mysteryEventUIMgr.MysteryEventMgr.selectedDeckList = new List<DeckData> { selected };

        // 삭제 로직을 실행
        var playerDeck = SingletonPass<GameDataManager>.instance.PlayerDeck;
        // The result list is set before the card is removed, so the panel can still show the
        // removed card.
        playerDeck.RemoveDeck(selected);

        // 덱 결과창 표시
        this.mysteryEventUIMgr.ShowDeckResultIfAvailable(() =>
        {
            // 덱 결과창이 닫힐 때 호출되어, 미지 이벤트에게 '강화 실패'를 알림
            onCompleteWithResultIndex?.Invoke(1);
        });
    }
}
