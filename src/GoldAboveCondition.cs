using UnityEngine;

/// <summary>
/// 현재 보유한 골드가 지정된 양 이상인지. 어비스 전용 옵션 제공
/// </summary>
public class GoldAboveCondition : IEventCondition
{
    [Min(0)]
    public int requiredGold;

    /// <summary>
    /// A value of 0 means no abyss override and requiredGold is used.
    /// </summary>
    [Min(0)]
    public int abyssOverrideRequiredGold;

    public bool IsSatisfied(RelicManager relicMgr)
    {
        GameDataManager gameDataManager = SingletonPass<GameDataManager>.instance;
        var requiredGoldBase = (gameDataManager.AbyssLevelManager.MysteryEventAbyssCheck() && abyssOverrideRequiredGold > 0) 
            ? abyssOverrideRequiredGold : this.requiredGold;

        // RelicManager가 null일 경우 기본 배율(1)을 사용합니다.
        int multiplier = 1;
        if (relicMgr != null)
        {
            multiplier *= relicMgr.GetGoldCostMultiplier();
        }

        // 최종 계산: (결정된 필요 골드) * 유물 배율
        int totalRequiredGold = (requiredGoldBase) * multiplier;

        // Example: requiredGold 50 with a multiplier of 2 needs at least 100 gold.
        return gameDataManager.stageProgressData.gold >= totalRequiredGold;
    }
}
