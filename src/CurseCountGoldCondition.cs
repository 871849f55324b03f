using System.Linq;
using UnityEngine;

/// <summary>
/// 현재 덱에 저주 카드가 몇 개인지에 따라 필요한 골드 양을 동적으로 계산하여 조건을 체크합니다.
/// </summary>
public class CurseCountGoldCondition : IEventCondition
{
    // 저주 부적 개당 소모 골드
    [Min(0)] 
    public int costPerCurse = 80;
    /// <summary>
    /// A value of 0 falls back to costPerCurse under the abyss check. This is the same rule used by
    /// EventEffect_RemoveCursesAndPay, and the numbers should match.
    /// </summary>
    [Min(0)] 
    public int abyssOverrideCost = 100;

    /// <summary>
    /// 필요한 골드를 계산하고 현재 보유 골드와 비교합니다.
    /// </summary>
    /// <param name="relicMgr"></param>
    /// <returns>필요 골드를 만족하면 true 아니면 false</returns>
    public bool IsSatisfied(RelicManager relicMgr)
    {
        GameDataManager gameDataManager = SingletonPass<GameDataManager>.instance;
        PlayerDeck playerDeck = gameDataManager.PlayerDeck;

        var cursesScrollSOs = gameDataManager.CursesScrollSOList.Select(s => s.ID).ToHashSet();
        int curseCount = playerDeck.DeckList.Count(d => cursesScrollSOs.Contains(d.SO.ID));

        // 저주 카드가 하나도 없으면 조건을 만족하지 않음
        if (curseCount == 0)
        {
            // With no curses the condition is false, so the choice is not available even though
            // its cost would be 0.
            return false;
        }

        // 어비스 레벨에 따라 기본 또는 오버라이드 비용을 결정합니다.
        int currentCostPerCurse = (gameDataManager.AbyssLevelManager.MysteryEventAbyssCheck() && abyssOverrideCost > 0)
                                  ? abyssOverrideCost : costPerCurse;

        // RelicManager가 null일 경우 기본 배율(1)을 사용합니다.
        int multiplier = (relicMgr != null) ? relicMgr.GetGoldCostMultiplier() : 1;

        // 최종 계산: (결정된 개당 비용 * 개수) * 유물 배율
        int totalRequiredGold = (currentCostPerCurse * curseCount) * multiplier;

        return gameDataManager.stageProgressData.gold >= totalRequiredGold;
    }
}
