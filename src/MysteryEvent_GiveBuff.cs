/*
 * Grants one random temporary relic from the reward list that is not already in the saved stage
 * progress. It saves the relic with its combat duration, registers it with the relic manager and
 * shows it in the relic inventory. The callback gets the index chosen within the filtered list, or
 * null when no relic is left to give.
 */
using System;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

public class MysteryEvent_GiveBuff : BaseMysteryEventEffect
{
    public override void Apply(Action<int?> onCompleteWithResultIndex, MysteryEventChoice choice)
    {
        GameDataManager gameDataManager = SingletonPass<GameDataManager>.instance;
        var relicSOs = gameDataManager.RelicSOMysteryEventRewardList;
        RelicInventory relicInventory = this.mysteryEventUIMgr.RelicInventory; // UI 표시용
        RelicManager relicManager = this.mysteryEventUIMgr.MysteryEventMgr.RelicMgr; // 효과 적용용

        // 현재 지급된 유물 ID 목록 (GameDataManager의 저장 데이터 기준)
        var currentMysteryRelicIDs = gameDataManager.stageProgressData.mysteryRelicList
            .Select(data => data.id)
            .ToHashSet();

        // 지급되지 않은 유물만 필터링 (GameDataManager의 SO 목록 기준)
        var availableRelics = relicSOs
            .Where(relic => !currentMysteryRelicIDs.Contains(relic.ID))
            .ToList();

        if (relicSOs == null || !availableRelics.Any())
        {
            Debug.LogError("GameDataManager에 부여할 임시 유물이 설정되지 않았습니다!");
            onCompleteWithResultIndex?.Invoke(null);
            return;
        }

        // The index points into availableRelics, not relicSOs. With rewards A, B and C where B is
        // already saved, availableRelics is A and C, so index 1 means C.
        int selectedRelic = Random.Range(0, availableRelics.Count);
        var config = availableRelics[selectedRelic];
        this.mysteryEventUIMgr.MysteryEventMgr.LastAcquiredRelicSO = config;

        this.mysteryEventUIMgr.selectedDeckList = DeckListMode.Relic;

        // 1. 데이터 영속성 저장 (GameDataManager의 stageProgressData 사용)
        var newRelicData = new TemporaryRelicSaveData(config.ID, config.CombatDuration);
        // The entry is saved before registration, so its battle count is stored even if
        // registration returns null.
        gameDataManager.stageProgressData.mysteryRelicList.Add(newRelicData);
        gameDataManager.SaveStageProgressData(); // 저장 필수

        // 2. RelicManager에 임시 유물 등록
        RuntimeRelic newRelic = relicManager.RegisterTemporaryRelic(config);

        // 3. UI (RelicInventory)에 표시
        if (newRelic != null && relicInventory != null)
        {
            // The inventory update and the change notice happen only when registration returned a
            // relic and an inventory is set.
            relicInventory.AddNewRelic(newRelic);
            InfoUIEventDispatcher.NotifyRelicsChanged();
        }

        this.mysteryEventUIMgr.ShowDeckResultIfAvailable(null);

        onCompleteWithResultIndex?.Invoke(selectedRelic);
    }
}
