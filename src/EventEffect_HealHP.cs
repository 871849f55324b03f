/*
 * Restores current HP by a percentage of max HP, using the abyss percent when the abyss check
 * passes. It then notifies the HP UI and completes through the base effect.
 */
using System;
using UnityEngine;
public class EventEffect_HealHP : BaseMysteryEventEffect
{
    // 결과 인덱스 상수
    private const int RESULT_INDEX_SUCCESS = 0;
    
    // 공통 로직
    [Header("모드별 회복 비율 (최대 체력 기준)")]
    [SerializeField] protected int normalPercent;
    [SerializeField] protected int abyssPercent;
    
    public int Calculate()
    {
        StageProgressData stageData = SingletonPass<GameDataManager>.instance.stageProgressData;
        int healPercent = SingletonPass<GameDataManager>.instance.AbyssLevelManager.MysteryEventAbyssCheck() ? abyssPercent : normalPercent;
        
        // Always heals at least 1: MaxHp 40 at 1% gives 0.4, which rounds to 0 and is raised to 1.
        return Mathf.Max(Mathf.RoundToInt(stageData.saveStats.MaxHp * (healPercent / 100f)), 1);
    }
    
    public override void Apply(Action<int?> onCompleteWithResultIndex, MysteryEventChoice choice)
    {
        var healAmount = Calculate();
        
        StageProgressData stageData = SingletonPass<GameDataManager>.instance.stageProgressData;
        stageData.saveStats.AddCurrentHp(healAmount);
        
        InfoUIEventDispatcher.NotifyHpChanged();
        
        Debug.Log($"[미지 이벤트] 체력 {healAmount} 회복 → 현재 체력: {stageData.saveStats.CurrentHp}");
        base.Apply(onCompleteWithResultIndex, choice);
    }
}
