using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// 보유한 덱 목록에서 부적 한 장 무작위 삭제
/// </summary>
public class EventEffect_RemoveRandomScroll : BaseMysteryEventEffect
{
    /// <summary>
    /// 부적 한 장을 무작위 삭제
    /// </summary>
    /// <param name="onCompleteWithResultIndex">삭제 성공 시 신호 전달</param>
    /// <param name="choice">현재 선택지</param>
    public override void Apply(Action<int?> onCompleteWithResultIndex, MysteryEventChoice choice)
    {
        var gameDataManager = SingletonPass<GameDataManager>.instance;
        var playerDeck = gameDataManager.PlayerDeck;

        // 제거 가능한 부적만 가져오기
        var removableScrolls = playerDeck.GetRemovableScrollDecks();

        // Cards already affected by an earlier effect in this choice are left out, so one choice
        // cannot pick the same card twice.
        var excludeList = this.mysteryEventUIMgr.AffectedDecksInChoice;
        if (excludeList != null && excludeList.Count > 0)
        {
            removableScrolls = removableScrolls.Where(d => !excludeList.Contains(d)).ToList();
        }

        // 제거 가능한 부적이 없는 경우 처리
        if (removableScrolls.Count == 0)
        {
            // 제거할 대상이 없으니 결과 창으로 이동
            this.mysteryEventUIMgr.UIMysteryEventPanel.ShowResultText("삭제할 부적이 없습니다.");
            // 완료 처리
            onCompleteWithResultIndex?.Invoke(0);
            // Index 0 is reported even when nothing was removed, so the caller sees the same
            // result in both cases.
            return;
        }

        // 무작위로 부적 한 장 선택
        int randomIndex = UnityEngine.Random.Range(0, removableScrolls.Count);
        // Random.Range with int arguments excludes the upper bound, so the index always falls
        // inside the list.
        DeckData selectedDeck = removableScrolls[randomIndex];

        // 영향 받는 덱 저장
        this.mysteryEventUIMgr.AffectedDecksInChoice.Add(selectedDeck);

        // 실제 로직에서 해당 부적 제거
        gameDataManager.RemoveDeck(selectedDeck);

        // 제거된 부적을 결과창에 표시하기 위해 큐 대기열에 추가
        this.mysteryEventUIMgr.EnqueueResult(DeckListMode.Remove, new System.Collections.Generic.List<DeckData> { selectedDeck });

        // 결과창 표시 (나중에 덱 표시로 전환됨)
        this.mysteryEventUIMgr.UIMysteryEventPanel.ShowResultText("무작위 부적이 소실되었습니다.");

        // 완료 처리
        onCompleteWithResultIndex?.Invoke(0);
    }
}
