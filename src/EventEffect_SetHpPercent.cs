using UnityEngine;

/// <summary>
/// 다른 함수 Calculate 함수만 사용해서 Set 함수를 구현하는 클래스입니다
/// </summary>
public class EventEffect_SetHpPercent : EventEffect_LoseHpPercent
{
    /// <summary>
    /// Returns the health left after losing percent of max health, with a floor of 0. Example: 100
    /// max, 50 current and 30% gives 50 − 30 = 20.
    /// </summary>
    public override int Calculate()
    {
        StageProgressData gameData = SingletonPass<GameDataManager>.instance.stageProgressData;

        // 최종 퍼센트: 어비스 상태면 어비스 전용 퍼센트, 아니면 원래 퍼센트 사용
        int finalPercent = SingletonPass<GameDataManager>.instance.AbyssLevelManager.MysteryEventAbyssCheck() ? this.abyssPercent : this.percent;

        // 최대 체력 기준 데미지 계산
        int damage = Mathf.RoundToInt(gameData.saveStats.MaxHp * (finalPercent / 100.0f));

        // 현재 체력
        int currentHp = gameData.saveStats.CurrentHp;

        // 남은 체력
        int result = Mathf.Max(0, currentHp - damage); // 현재 체력에서 데미지 만큼 뺀 값

        return result;
    }
}
