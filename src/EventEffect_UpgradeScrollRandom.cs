using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 강화 가능한 부적들 중 무작위로 N개를 강화하는 이벤트 효과.
/// </summary>
public class EventEffect_UpgradeScrollRandom : BaseMysteryEventEffect
{
    // 강화할 부적 개수
    [SerializeField] private int upgradeCount;

    public override void Apply(Action<int?> onCompleteWithResultIndex, MysteryEventChoice choice)
    {
        // 1. 강화 가능한 부적 목록 가져오기
        var upgradeableDecks = SingletonPass<GameDataManager>.instance.PlayerDeck.GetUpgradeableDecks();

        if (upgradeableDecks.Count == 0)
        {
            this.mysteryEventUIMgr.UIMysteryEventPanel.ShowResultText("강화할 수 있는 부적이 없습니다.");
            onCompleteWithResultIndex?.Invoke(0);
            return;
        }

        // The count is capped by the number of upgradeable cards, so the loop cannot run out of
        // candidates.
        int actualCount = Mathf.Min(upgradeCount, upgradeableDecks.Count);

        List<DeckData> decksToUpgrade = new List<DeckData>();

        // 2. 무작위로 지정된 개수만큼 선택하여 강화
        for (int i = 0; i < actualCount; i++)
        {
            int randomIndex = UnityEngine.Random.Range(0, upgradeableDecks.Count);
            DeckData selectedDeck = upgradeableDecks[randomIndex];

            selectedDeck.Upgrade();
            decksToUpgrade.Add(selectedDeck);

            // Upgraded cards are recorded here so that later effects in the same choice can leave
            // them out.
            this.mysteryEventUIMgr.AffectedDecksInChoice.Add(selectedDeck);

            // 동일한 부적이 중복 선택되지 않도록 제거
            upgradeableDecks.RemoveAt(randomIndex);
        }

        // 3. 결과를 미지 이벤트 UI 매니저 큐에 저장 (공용 로직 사용)
        this.mysteryEventUIMgr.EnqueueResult(DeckListMode.Upgrade, decksToUpgrade);

        base.Apply(onCompleteWithResultIndex, choice);
    }
}
