/*
 * Grants a temporary protection relic. With no relic assigned it reports null and does nothing.
 * Otherwise it persists a save entry and registers the relic with the relic manager. It also marks
 * the relic as the last acquired relic for the result view and adds it to the inventory UI when
 * possible. Finally it shows the result and reports success.
 */
using System;
using UnityEngine;
public class EventEffect_ProtectionChallenge : BaseMysteryEventEffect
{
    // 결과 인덱스 상수
    private const int RESULT_INDEX_SUCCESS = 0;
    
    [Header("도전용 유물 SO")]
    [SerializeField] private TemporaryRelicSO challengeRelicSO;
    /// <summary>
    /// GetDisplayReductionRate formats one of these values as text, choosing the abyss value when
    /// the abyss check passes; 0.25 shows as "0.25".
    /// </summary>
    [SerializeField] private float normalReduction;
    [SerializeField] private float abyssReduction;
    
    public string GetDisplayReductionRate()
    {
        bool isAbyss = SingletonPass<GameDataManager>.instance.AbyssLevelManager.MysteryEventAbyssCheck();
        return (isAbyss) ? abyssReduction.ToString() : normalReduction.ToString();
    }
    
    public override void Apply(Action<int?> onCompleteWithResultIndex, MysteryEventChoice choice)
    {
        GameDataManager gameData = SingletonPass<GameDataManager>.instance;
        RelicManager relicMgr = mysteryEventUIMgr.MysteryEventMgr.RelicMgr;
        RelicInventory relicInventory = mysteryEventUIMgr.RelicInventory;

        // Checked before anything is saved, so a missing relic leaves the save data untouched.
        if (challengeRelicSO == null)
        {
            onCompleteWithResultIndex?.Invoke(null);
            return;
        }

        // 2. TemporaryRelicSO SO를 인수로 제공하는 새로운 등록 함수 호출
        TemporaryRelicSaveData created = new(challengeRelicSO.ID, challengeRelicSO.CombatDuration);
        gameData.stageProgressData.mysteryRelicList.Add(created);
        gameData.SaveStageProgressData();
        
        RuntimeRelic runtimeRelic = relicMgr.RegisterTemporaryRelic(challengeRelicSO);
        
        // 3. 획득한 유물 정보 업데이트 (UI 표시용)
        mysteryEventUIMgr.MysteryEventMgr.LastAcquiredRelicSO = challengeRelicSO; // 임시 유물 SO도 유물로 간주
        mysteryEventUIMgr.selectedDeckList = DeckListMode.Relic;
        
        // If either the runtime relic or the inventory is null, only the inventory add and the
        // relic-changed notification are skipped.
        if (runtimeRelic != null && relicInventory != null)
        {
            relicInventory.AddNewRelic(runtimeRelic);
            InfoUIEventDispatcher.NotifyRelicsChanged();
        }
        
        // UI 출력 및 다음 스테이지 진행 로직
        mysteryEventUIMgr.ShowDeckResultIfAvailable();


        onCompleteWithResultIndex?.Invoke(RESULT_INDEX_SUCCESS); 
    }
}
