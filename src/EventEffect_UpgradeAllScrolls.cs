/*
 * Upgrades every deck entry that the player deck reports as upgradeable and keeps those whose
 * Upgrade call returned true. It stores them as the UpgradeAll result list, then passes control to
 * the base effect.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 모든 강화 가능한 부적을 강화하는 이벤트 효과.
/// </summary>
public class EventEffect_UpgradeAllScrolls : BaseMysteryEventEffect
{
    public override void Apply(Action<int?> onCompleteWithResultIndex, MysteryEventChoice choice)
    {
        var gameDataManager = SingletonPass<GameDataManager>.instance;
        // 1. 강화 가능한 부적 목록 가져오기
        var playerDeck = gameDataManager.PlayerDeck;


        var upgradeableDecks = playerDeck.GetUpgradeableDecks();

        var upgradedDecks = new List<DeckData>();

        // With nothing upgradeable, it reports result index 0 at once and skips base.Apply.
        if (upgradeableDecks.Count == 0)
        {
            onCompleteWithResultIndex?.Invoke(0);
            return;
        }

        foreach (var deck in upgradeableDecks)
        {
            // Only entries whose Upgrade returns true are kept, so the result list can be shorter
            // than the candidate list.
            if (deck.Upgrade())
            {
                upgradedDecks.Add(deck);
            }
        }

        // If no upgrade succeeded, the display mode and result list keep their earlier values.
        if (upgradedDecks.Count > 0)
        {
            // UI에 표시될 덱 리스트 저장
            this.mysteryEventUIMgr.selectedDeckList = DeckListMode.UpgradeAll;

            this.mysteryEventUIMgr.MysteryEventMgr.selectedDeckList = upgradedDecks;

            Debug.Log($"미지 이벤트: 모든 부적 강화 완료. 강화된 덱 수: {upgradedDecks.Count}");
        }

        base.Apply(onCompleteWithResultIndex, choice);
    }
}
