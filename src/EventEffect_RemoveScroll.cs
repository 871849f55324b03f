using I2.Loc;
using System;

/// <summary>
/// 보유한 덱 목록에서 부적 한 장 선택 삭제
/// </summary>
public class EventEffect_RemoveScroll : BaseRemoveScrollEffect
{
    /// <summary>
    /// 부적 한 장을 선택하여 삭제
    /// </summary>
    /// <param name="onCompleteWithResultIndex">삭제 성공 시 신호 전달</param>
    /// <param name="choice">현재 선택지</param>
    public override void Apply(Action<int?> onCompleteWithResultIndex, MysteryEventChoice choice)
    {
        var gameDataManager = SingletonPass<GameDataManager>.instance;
        var playerDeck = gameDataManager.PlayerDeck;

        // 제거 가능한 부적만 가져오기
        var removableScrolls = playerDeck.GetRemovableScrollDecks();

        // 제거 가능한 부적이 없는 경우 처리
        if (removableScrolls.Count == 0)
        {
            // 제거할 대상이 없으니 결과 창으로 이동
            this.mysteryEventUIMgr.UIMysteryEventPanel.ShowResultText("제거할 부적이 없습니다.");

            // 완료 처리
            onCompleteWithResultIndex?.Invoke(0);
            return;
        }

        // 부적 선택 패널 열기
        string deckListText = LocalizationManager.GetTranslation("CommonUI/RemovePanel_Select_Btn_Remove");
        // The removal happens inside the panel callback, so this effect completes only after the
        // player has picked a card.
        this.mysteryEventUIMgr.UIDeckListPanel.OpenPanelSingle(removableScrolls, DeckListMode.Remove, deckListText, (removedDeck) =>
        {
            UnityEngine.Debug.Log($"미지 이벤트로 부적이 제거됨: {removedDeck.SO.DisplayName}");

            // 미지 이벤트용 UI 설정
            this.mysteryEventUIMgr.selectedDeckList = DeckListMode.Remove;
            // 제거된 덱을 MysteryEventMgr에 저장 (결과창에 표시하기 위함)
            this.mysteryEventUIMgr.MysteryEventMgr.selectedDeckList.Add(removedDeck);

            // 기본 결과 표시 및 Dispatcher 호출
            base.Apply(onCompleteWithResultIndex, choice);

            // 분석 로그 기록
            SingletonPass<UGSAnalyticsManager>.instance.RecordLog_DeckEvent(removedDeck, eItemEvent.Remove,
                SingletonPass<GameDataManager>.instance.currentNode, eScene.MysteryEvent, this.mysteryEventUIMgr.MysteryEventSO.UIID);
            // The completion callback is invoked again here, after base.Apply was also given the
            // same callback.
            onCompleteWithResultIndex?.Invoke(0);
        });
    }
}
