using UnityEngine;

/// <summary>
/// 현재 체력이 전체 체력의 설정된 비율 이상인지 체크하는 조건입니다. 어비스 전용 옵션 제공
/// </summary>
public class HpAboveCondition : IEventCondition
{
    // 최소 체력 비율 (0.0 ~ 1.0)
    [Range(0f, 1f)] 
    public float minHpPercent = 0.2f;
    [Range(0f, 1f)]
    public float abyssOverridePercent = 0.3f;

    public bool IsSatisfied(RelicManager relicMgr)
    {
        GameDataManager gameDataManager = SingletonPass<GameDataManager>.instance;

        var currentHp = gameDataManager.stageProgressData.saveStats.CurrentHp;
        var maxHp = gameDataManager.stageProgressData.saveStats.MaxHp;

        // 어비스 레벨이면 어비스 퍼센트, 일반 상태면 일반 퍼센트
        bool abyssCheck = gameDataManager.AbyssLevelManager.MysteryEventAbyssCheck();

        // The comparison uses a strict greater-than, so health exactly at the threshold fails. A
        // maxHp of 0 makes the ratio a division by zero.
        var currentMinHpr = (float)currentHp / (float)maxHp;
        var targetMinHpr = abyssCheck ? this.abyssOverridePercent : this.minHpPercent;

        return currentMinHpr > targetMinHpr;
    }
}
