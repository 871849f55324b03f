/*
 * Lowers the player's maximum HP by a percentage of its current value, using the abyss percent
 * when the abyss check passes. It then notifies the HP UI and completes through the base effect.
 */
using System;
using UnityEngine;
public class EventEffect_DecreaseMaxHp : BaseMysteryEventEffect
{
    [SerializeField] private int reducePercent;
    [SerializeField] private int abyssOverrideReducePercent;

    private int usedPercent;
    
    public int Calculate()
    {
        StageProgressData stageData = SingletonPass<GameDataManager>.instance.stageProgressData;
        bool isAbyss = SingletonPass<GameDataManager>.instance.AbyssLevelManager.MysteryEventAbyssCheck();

        usedPercent = (isAbyss) ? abyssOverrideReducePercent : reducePercent;
        // Rounds to the nearest integer: MaxHp 73 at 10% gives 7.3, which becomes 7. An abyss
        // percent of 0 is used as is, not treated as unset.
        return Mathf.RoundToInt(stageData.saveStats.MaxHp * (usedPercent / 100f));
    }
    
    public override void Apply(Action<int?> onCompleteWithResultIndex, MysteryEventChoice choice)
    {
        var reduceValue = Calculate();
        
        StageProgressData stageData = SingletonPass<GameDataManager>.instance.stageProgressData;
        stageData.saveStats.AddMaxHp(-reduceValue);
        
        InfoUIEventDispatcher.NotifyHpChanged();

        Debug.Log($"[미지 이벤트] MaxHp -{reduceValue} → MaxHp: {stageData.saveStats.MaxHp}, CurrentHp: {stageData.saveStats.CurrentHp}");
        base.Apply(onCompleteWithResultIndex, choice);
    }
}
