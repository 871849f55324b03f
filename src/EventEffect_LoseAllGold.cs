/*
 * Takes all of the player's gold. It reports index 0 when the gold was spent, and index 1 when
 * there was none or the spend failed.
 */
using System;
using UnityEngine;

public class EventEffect_LoseAllGold : BaseMysteryEventEffect
{
    /// <summary>
    /// Returns the current gold as text, which is the amount Apply would take.
    /// </summary>
    public string CalculateDisplayGold()
    {
        int lostGold = SingletonPass<GameDataManager>.instance.stageProgressData.gold;
        return lostGold.ToString();
    }
    
    
    public override void Apply(Action<int?> onCompleteWithResultIndex, MysteryEventChoice choice)
    {
        GameDataManager gmInstance = SingletonPass<GameDataManager>.instance;
        int currentGold = gmInstance.stageProgressData.gold;

        // Zero or negative gold is treated as nothing to lose.
        if (currentGold <= 0)
        {
            onCompleteWithResultIndex?.Invoke(1);
            return;
        }
        
        if (gmInstance.TrySpendGold(currentGold))
        {
            onCompleteWithResultIndex?.Invoke(0);
            return;
        }
        
        Debug.LogError("TrySpendGold 호출에 실패했습니다. (골드 부족 오류)");
        onCompleteWithResultIndex?.Invoke(1);
    }
}
