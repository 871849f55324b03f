/*
 * Grants a temporary challenge relic assigned in the inspector. It marks the relic as the event's
 * last acquired relic, appends a save entry with its combat duration and saves, and registers the
 * relic with the relic manager. When both the runtime relic and the inventory exist, it also adds
 * the relic to the inventory UI. It then shows the result and reports success itself rather than
 * through the base effect.
 */
using System;
using UnityEngine;
public class EventEffect_EnemyChallenge : BaseMysteryEventEffect
{
    private const int RESULT_INDEX_SUCCESS = 0;
    
    [Header("적에게 부여할 힘")]
    [SerializeField] private int baseStrength = 3;
    [SerializeField] private int abyssStrength = 4;
    
    
    [Header("도전용 임시 유물 SO")]
    [Tooltip("EnemyStrengthEffect를 포함하는 TemporaryRelicSO를 연결해야 합니다.")]
    [SerializeField] private TemporaryRelicSO challengeRelicSO;

    public override void Apply(Action<int?> onCompleteWithResultIndex, MysteryEventChoice choice)
    {
        // 매니저 참조 확보
        GameDataManager gameData = SingletonPass<GameDataManager>.instance;
        RelicManager relicMgr = mysteryEventUIMgr.MysteryEventMgr.RelicMgr;
        
        RelicInventory relicInventory = mysteryEventUIMgr.RelicInventory; 
        
        // 힘 강도 결정
        int strength = gameData.AbyssLevelManager.MysteryEventAbyssCheck() ? abyssStrength : baseStrength;
        
        // 선택지 결과 유물 등록
        mysteryEventUIMgr.MysteryEventMgr.LastAcquiredRelicSO = challengeRelicSO;
        mysteryEventUIMgr.selectedDeckList = DeckListMode.Relic;
        
        // The save entry is written before runtime registration, so it is persisted even if
        // registration returns null.
        TemporaryRelicSaveData created = new(challengeRelicSO.ID, challengeRelicSO.CombatDuration);
        gameData.stageProgressData.mysteryRelicList.Add(created);
        gameData.SaveStageProgressData();

        // RelicManager에 임시 유물 등록 (이펙트 리스트 연결)
        RuntimeRelic runtimeRelic = relicMgr.RegisterTemporaryRelic(challengeRelicSO);
        
        // A null runtime relic or a missing inventory skips only the inventory add and the
        // relic-changed notification.
        if (runtimeRelic != null && relicInventory != null)
        {
            relicInventory.AddNewRelic(runtimeRelic);
            InfoUIEventDispatcher.NotifyRelicsChanged();
        }

        Debug.Log($"도전 유물 '{challengeRelicSO.DisplayName}' 등록 완료. 적 힘 증가: {strength}.");
        
        // UI 출력 및 다음 스테이지 진행 로직
        mysteryEventUIMgr.ShowDeckResultIfAvailable();

        onCompleteWithResultIndex?.Invoke(RESULT_INDEX_SUCCESS);
    }
}
