/*
 * Lowers current HP by a percentage of max HP, using the abyss percent when the abyss check
 * passes. If HP falls to 0 or below, the event manager's EndGame is called and the completion
 * callback is never invoked. Otherwise the base effect completes normally.
 */
using System;
using UnityEngine;
public class EventEffect_LoseHpPercent : BaseMysteryEventEffect
{
    [SerializeField] protected int percent;
    [SerializeField] protected int abyssPercent;

    private int usedPercent;
    
    /// <summary>
    /// Virtual, so a subclass can change the amount Apply subtracts; MaxHp 90 at 15% gives 13.5,
    /// which rounds to 14.
    /// </summary>
    public virtual int Calculate()
    {
        StageProgressData stageData = SingletonPass<GameDataManager>.instance.stageProgressData;
        bool isAbyss = SingletonPass<GameDataManager>.instance.AbyssLevelManager.MysteryEventAbyssCheck();

        usedPercent = (isAbyss) ? abyssPercent : percent;
        return Mathf.RoundToInt(stageData.saveStats.MaxHp * (usedPercent / 100f));
    }
    
    public override void Apply(Action<int?> onCompleteWithResultIndex, MysteryEventChoice choice)
    {
        var lostHp = Calculate();
        
        StageProgressData stageData = SingletonPass<GameDataManager>.instance.stageProgressData;
        stageData.saveStats.AddCurrentHp(-lostHp);
        
        InfoUIEventDispatcher.NotifyHpChanged();
        
        Debug.Log($"[미지 이벤트] 체력 {lostHp} 감소 → 남은 체력: {stageData.saveStats.CurrentHp}");

        if (stageData.saveStats.CurrentHp <= 0 && mysteryEventUIMgr != null)
        {
            mysteryEventUIMgr.MysteryEventMgr.EndGame();
        }
        else
        {
            base.Apply(onCompleteWithResultIndex, choice);
        }
    }
}
