using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EventEffect_AcquireRelic : BaseMysteryEventEffect
{
    [Header("획득 최소 희귀도")]
    [Tooltip("이 등급 이상의 유물만 획득 가능 (Common이면 모든 유물)")]
    [SerializeField] private eObjectRarity MinRarity = eObjectRarity.Common;

    public override void Apply(Action<int?> onCompleteWithResultIndex, MysteryEventChoice choice)
    {
        GameDataManager gameData = SingletonPass<GameDataManager>.instance;
        RelicManager relicMgr = mysteryEventUIMgr.MysteryEventMgr.RelicMgr;

        // 1. 보유 유물 ID 목록 (중복 방지)
        HashSet<int> ownedRelicIDs = gameData.OwnedRelics.Select(r => r.ID).ToHashSet();
        // 이벤트로 획득한 유물 ID 목록 (중복 방지)
        HashSet<int> presentedRelicIDs = gameData.PresentedRelics.Select(r => r.ID).ToHashSet();

        // 2. 조건에 맞는 유물 후보 추출
        List<RelicSO> candidates = gameData.RelicSOList
            .Where(relic =>
                relic != null &&
                !ownedRelicIDs.Contains(relic.ID) &&
                !presentedRelicIDs.Contains(relic.ID) &&
                relic.Rarity >= MinRarity
            )
            .ToList();

        // 3. 희귀도 조건에 맞는 유물이 없으면 Common(가장 하위) 등급으로 대체
        if (!candidates.Any() && MinRarity != eObjectRarity.Common)
        {
            Debug.Log($"[{MinRarity}] 등급 이상의 유물이 없습니다. Common 등급 유물 검색을 시도합니다.");
            
            List<RelicSO> commonCandidates = gameData.RelicSOList
                .Where(relic =>
                    relic != null &&
                    !ownedRelicIDs.Contains(relic.ID) &&
                    !presentedRelicIDs.Contains(relic.ID) &&
                    // 원하는 최소 등급이 아닌, Common 등급만 남김
                    relic.Rarity == eObjectRarity.Common 
                )
                .ToList();

            candidates.AddRange(commonCandidates); 
        }

        // 4. 그래도 후보가 없으면 종료
        if (!candidates.Any())
        {
            Debug.LogWarning($"획득 가능한 [{MinRarity}] 등급 이상의 유물이 없습니다.");
            
            onCompleteWithResultIndex?.Invoke(0);
            return;
        }
        
        // 5. 후보 중 하나를 무작위 선택
        RelicSO selectedRelic = candidates[UnityEngine.Random.Range(0, candidates.Count)];
        
        // 6. 유물 획득 처리 (GameDataManager & RelicManager & InventoryUI)
        gameData.AddRelic(selectedRelic);
        // Recorded in the game data first, then as a runtime relic; the inventory UI only updates
        // when both it and the runtime relic exist.
        RuntimeRelic runtimeRelic = relicMgr.AcquireRelic(selectedRelic);

        if (mysteryEventUIMgr.RelicInventory != null && runtimeRelic != null)
        {
            mysteryEventUIMgr.RelicInventory.AddNewRelic(runtimeRelic);
            InfoUIEventDispatcher.NotifyRelicsChanged();
        }
        
        // 7. 획득한 유물 정보 업데이트 (UI 표시용)
        mysteryEventUIMgr.MysteryEventMgr.LastAcquiredRelicSO = selectedRelic;
        mysteryEventUIMgr.selectedDeckList = DeckListMode.Relic;
        // UI fields are set before base Apply because that call shows the result.
        mysteryEventUIMgr.acquiredRelicUIScale = 0.75f;
        base.Apply(onCompleteWithResultIndex, choice);
    }
}
