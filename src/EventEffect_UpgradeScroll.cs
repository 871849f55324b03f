using I2.Loc;
using System;
using UnityEngine;

/// <summary>
/// 부적 한 장을 선택하여 강화하는 이벤트 효과.
/// </summary>
public class EventEffect_UpgradeScroll : BaseMysteryEventEffect
{
    // 강화할 부적 개수
    [SerializeField] private int upgradeCount;

    public override void Apply(Action<int?> onCompleteWithResultIndex, MysteryEventChoice choice)
    {
        var gameDataManager = SingletonPass<GameDataManager>.instance;
        var playerDeck = gameDataManager.PlayerDeck;
        
        // 강화가 가능한 덱만 불러오기
        var upgradeableDecks = playerDeck.GetUpgradeableDecks();

        if (upgradeableDecks.Count == 0)
        {
            // 강화가 불가능할 경우, check 받지 않고 바로 다음 효과 진행
            onCompleteWithResultIndex?.Invoke(0);
            return;
        }

        // 부적 선택 패널 열기
        this.mysteryEventUIMgr.UIDeckListPanel.OpenPanelMultiForUpgrade(upgradeableDecks, upgradeCount, (selectedDecks) =>
        {
            // 선택된 부적 강화 수행
            foreach (var deck in selectedDecks)
            {
                deck.Upgrade();
            }

            // 미지 이벤트용 UI 설정
            this.mysteryEventUIMgr.selectedDeckList = DeckListMode.Upgrade;

            // 결과 UI에 표시될 덱 리스트 저장
            this.mysteryEventUIMgr.MysteryEventMgr.selectedDeckList = selectedDecks;

            // 기본 결과 표시 로직 호출
            base.Apply(onCompleteWithResultIndex, choice);
        });
    }
}
