using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// 모든 부적 중 무작위로 N개를 삭제하고 새로운 무작위 부적으로 교체하는 이벤트 효과.
/// </summary>
public class EventEffect_RerollScrollRandom : BaseMysteryEventEffect
{
    // 교체할 부적 개수
    [SerializeField] private int rerollCount;

    // 부적 교체 시 강화 옵션
    [SerializeField] private bool shouldUpgrade;

    public override void Apply(Action<int?> onCompleteWithResultIndex, MysteryEventChoice choice)
    {
        GameDataManager gameDataManager = SingletonPass<GameDataManager>.instance;
        PlayerDeck playerDeck = gameDataManager.PlayerDeck;

        // 1. 현재 삭제 가능한 부적 목록 가져오기
        List<DeckData> allRemovableDecks = playerDeck.GetRemovableScrollDecks();

        // 리스트 초기화
        this.mysteryEventUIMgr.MysteryEventMgr.selectedDeckList.Clear();
        // Both lists are cleared first, so results from an earlier effect are not shown with this
        // reroll.
        this.mysteryEventUIMgr.MysteryEventMgr.lastRerollBeforeDeck.Clear();

        if (allRemovableDecks.Count == 0)
        {
            this.mysteryEventUIMgr.UIMysteryEventPanel.ShowResultText("교체할 부적이 없습니다.");
            onCompleteWithResultIndex?.Invoke(0);
            return;
        }

        // 2. 무작위로 교체할 부적 선택
        int actualCount = Mathf.Min(rerollCount, allRemovableDecks.Count);

        // Shuffling and then taking the first actualCount cards picks distinct cards. Example:
        // with rerollCount 3 and 2 removable cards, both are rerolled.
        allRemovableDecks.Shuffle();
        List<DeckData> decksToReroll = allRemovableDecks.Take(actualCount).ToList();

        // 3. 선택된 부적 삭제 및 교체 로직 수행
        List<DeckData> newDecks = new List<DeckData>();

        foreach (DeckData oldDeck in decksToReroll)
        {
            // 영향 받는 덱 저장
            this.mysteryEventUIMgr.MysteryEventMgr.lastRerollBeforeDeck.Add(oldDeck);

            // 실제 덱에서 제거
            playerDeck.RemoveDeck(oldDeck);

            // 무작위 부적 새로 획득
            List<ScrollSO> availableScrolls = gameDataManager.ScrollSOList;
            ScrollSO newScrollSO = availableScrolls[Random.Range(0, availableScrolls.Count)];


            // 새 부적 넣기 (강화 옵션 반영은 이후 수행)
            DeckData newlyAddedDeck = gameDataManager.AddDeck(newScrollSO, 0);
            // A null from AddDeck is skipped, so newDecks can end up shorter than the number of
            // cards removed.
            if (newlyAddedDeck != null)
            {
                newDecks.Add(newlyAddedDeck);
            }
        }

        // 4. 교체 후 강화 옵션이 있다면 적용
        if (shouldUpgrade)
        {
            foreach (var deck in newDecks)
            {
                // Only cards that can be upgraded are upgraded, so a replacement that is already
                // at its limit stays as it is.
                if (deck.CanUpgrade)
                {
                    deck.Upgrade();
                }
            }
        }

        // 5. 결과창 표시를 위해 덱 리스트 저장 (MysteryEventMgr에 저장)
        this.mysteryEventUIMgr.MysteryEventMgr.selectedDeckList = newDecks;

        this.mysteryEventUIMgr.selectedDeckList = DeckListMode.Reroll;

        // The deck result is shown before base.Apply, which then shows the base result.
        this.mysteryEventUIMgr.ShowDeckResultIfAvailable(null);

        base.Apply(onCompleteWithResultIndex, choice);
    }
}
