using I2.Loc;
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// 모든 저주 형식 부적을 제거하고, 개당 정의된 비율만큼 골드를 지불하는 미지 이벤트 효과.
/// </summary>
public class EventEffect_RemoveCursesAndPay : BaseMysteryEventEffect
{
    // 성공 시 선택지 인덱스 0 반환
    private const int RESULT_INDEX_SUCCESS = 0;

    // 저주 부적 개당 소모 골드
    [Header("저주 부적 개당 소모 골드")]
    [SerializeField] private int baseCostPerCurse = 80;

    // 어비스 전용 저주 부적 개당 소모 골드 (0일시 동일값 적용)
    [SerializeField] private int abyssOverrideCost = 100;

    /// <summary>
    /// 현재 개당 골드 계산
    /// </summary>
    /// <param name="uiManager">미지 이벤트 UI 매니저.</param>
    /// <returns>개당 골드 계산.</returns>
    public int GetCostPerCurse(MysteryEventUIManager uiManager)
    {
        // 기본 개당 비용
        int costPerCurse = (SingletonPass<GameDataManager>.instance.AbyssLevelManager.MysteryEventAbyssCheck() &&
                            abyssOverrideCost > 0) ? abyssOverrideCost : baseCostPerCurse;

        // 유물 비용 배율 적용
        int costMultiplier = 1;
        // Without a relic manager the multiplier stays 1, so the result is just the per-curse cost
        // (80 by default, or 100 under the abyss check).
        if (uiManager.RelicManager != null)
        {
            costMultiplier = uiManager.RelicManager.GetGoldCostMultiplier();
        }

        // 최종 개당 비용
        return costPerCurse * costMultiplier;
    }

    /// <summary>
    /// 총 저주 비용 계산
    /// </summary>
    /// <param name="uiManager">미지 이벤트 UI 매니저.</param>
    /// <returns>총 저주 비용 계산.</returns>
    public int CalculateTotalCost(MysteryEventUIManager uiManager)
    {
        // This repeats the per-curse cost rule from GetCostPerCurse, so the two methods must be
        // changed together or the shown price and the charged price will differ.
        GameDataManager gameDataManager = SingletonPass<GameDataManager>.instance;
        PlayerDeck playerDeck = gameDataManager.PlayerDeck;

        // 보유한 저주 부적 목록
        var cursesScrollSOs = gameDataManager.CursesScrollSOList.Select(s => s.ID).ToHashSet();
        // Curses are counted by matching card IDs against the curse list, so each copy of the same
        // curse counts once.
        int curseCount = playerDeck.DeckList.Count(d => cursesScrollSOs.Contains(d.SO.ID));

        // 저주가 없으면 0골드
        if (curseCount == 0)
        {
            return 0;
        }

        // 기본 개당 비용
        int costPerCurse = (SingletonPass<GameDataManager>.instance.AbyssLevelManager.MysteryEventAbyssCheck() &&
                            abyssOverrideCost > 0) ? abyssOverrideCost : baseCostPerCurse;

        // 유물 비용 배율 적용
        int costMultiplier = 1;
        // Example: 3 curses at 80 gold with a multiplier of 2 gives 3 * 80 * 2 = 480 gold.
        if (uiManager.RelicManager != null)
        {
            costMultiplier = uiManager.RelicManager.GetGoldCostMultiplier();
        }

        // 최종 총 비용 = (기본 개당 비용 * 개수) * 배율
        return costPerCurse * curseCount * costMultiplier;
    }

    /// <summary>
    /// 모든 저주 부적 제거 후 총 비용 지불.
    /// </summary>
    /// <param name="onCompleteWithResultIndex">결과 텍스트 닫힘 시 신호 (선택지 인덱스 전달).</param>
    /// <param name="choice">현재 선택지 (MysteryEventChoice).</param>
    public override void Apply(Action<int?> onCompleteWithResultIndex, MysteryEventChoice choice)
    {
        // The cost is worked out before any card is removed, because CalculateTotalCost counts the
        // curses still in the deck.
        GameDataManager gameDataManager = SingletonPass<GameDataManager>.instance;
        PlayerDeck playerDeck = gameDataManager.PlayerDeck;

        // 총 차감 비용 계산
        int totalCost = CalculateTotalCost(this.mysteryEventUIMgr); // UI로부터 직접 비용 계산

        // 보유한 저주 부적 목록
        var cursesScrollSOs = gameDataManager.CursesScrollSOList.Select(s => s.ID).ToHashSet();
        // The list is copied with ToList so that removing cards in the loop below does not change
        // the sequence being looped over.
        var curseDecks = playerDeck.DeckList.Where(d => cursesScrollSOs.Contains(d.SO.ID)).ToList();

        if (curseDecks.Count == 0)
        {
            // With no curses, no gold is taken and the base result flow is skipped. Only this text
            // is shown and index 0 is reported.
            this.mysteryEventUIMgr.UIMysteryEventPanel.ShowResultText("제거할 저주 부적이 없습니다.");
            onCompleteWithResultIndex?.Invoke(RESULT_INDEX_SUCCESS);
            return;
        }

        // 골드 지불
        if (!gameDataManager.TrySpendGold(totalCost))
        {
            this.mysteryEventUIMgr.UIMysteryEventPanel.ShowResultText("골드가 부족합니다.");
            onCompleteWithResultIndex?.Invoke(null);
            return;
        }

        // 모든 저주 부적 삭제
        foreach (var deck in curseDecks)
        {
            // This is reached only when TrySpendGold succeeded, so the curses are removed only
            // after payment.
            playerDeck.RemoveDeck(deck);
        }

        // 결과 UI 설정
        this.mysteryEventUIMgr.selectedDeckList = DeckListMode.Remove;
        // The removed cards are stored for the result panel. This replaces any list that was
        // stored earlier instead of adding to it.
        this.mysteryEventUIMgr.MysteryEventMgr.selectedDeckList = curseDecks; // 제거된 덱 목록 저장

        // 기본 결과 메시지 호출
        base.Apply(onCompleteWithResultIndex, choice);
    }
}
