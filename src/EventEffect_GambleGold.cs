/*
 * Charges a gambling fee and, after a short delay, rolls a random payout. Apply picks the abyss or
 * base fee, multiplies it by the relic manager's gold cost multiplier and tries to spend it. If
 * the spend fails it reports a null result. Otherwise it starts GambleLogic on the UI manager,
 * which adds any winnings and reports index 0, 1 or 2.
 */
using System;
using System.Collections;
using UnityEngine;
public class EventEffect_GambleGold : BaseMysteryEventEffect
{
    [Header("도박 비용")]
    [SerializeField] private int baseLoseGold;
    [SerializeField] private int abyssLoseGold;
    [Header("획득 골드 (일반)")]
    [SerializeField] private int smallWinGold;
    [SerializeField] private int bigWinGold = 200;
    [Header("획득 골드 (심연 18+)")]
    [SerializeField] private int abyssSmallWinGold = 50;
    [SerializeField] private int abyssBigWinGold = 100;

    /// <summary>
    /// Returns the unscaled fee, so it differs from what Apply charges whenever the multiplier is
    /// not 1.
    /// </summary>
    public int Calculate()
    {
        return (SingletonPass<GameDataManager>.instance.AbyssLevelManager.MysteryEventAbyssCheck()) ? abyssLoseGold : baseLoseGold;
    }
    
    public override void Apply(Action<int?> onCompleteWithResultIndex, MysteryEventChoice choice)
    {
        bool isAbyss = SingletonPass<GameDataManager>.instance.AbyssLevelManager.MysteryEventAbyssCheck();
        int loseAmount = isAbyss ? abyssLoseGold : baseLoseGold;
        
        RelicManager relicMgr = mysteryEventUIMgr.RelicManager;
        if (relicMgr != null)
        {
            loseAmount *= relicMgr.GetGoldCostMultiplier();
        }
        
        // 1. 골드 소모
        if (!SingletonPass<GameDataManager>.instance.TrySpendGold(loseAmount))
        {
            // A null result, rather than an index, signals that the player could not pay.
            onCompleteWithResultIndex?.Invoke(null);
            return;
        }

        // 2. 도박 결과 판정 및 로직 실행을 코루틴으로 위임
        mysteryEventUIMgr.StartCoroutine(GambleLogic(isAbyss, onCompleteWithResultIndex));
    }

    /// <summary>
    /// Runs as a coroutine on the UI manager because this effect is not a MonoBehaviour. Completion
    /// is reported only after the 0.5 s wait.
    /// </summary>
    private IEnumerator GambleLogic(bool isAbyss, Action<int?> onCompleteWithResultIndex)
    {
        // 화면 전환 후 약간의 딜레이 (연출 효과)
        yield return new WaitForSeconds(0.5f);
        
        // The integer Range excludes 100: 0–49 loses, 50–94 is a small win and 95–99 is a big win,
        // giving 50/45/5 percent.
        int chance = UnityEngine.Random.Range(0, 100);
        int resultIndex;
        int rewardAmount = 0;

        if (chance < 50) // 꽝 (50%)
        {
            resultIndex = 0; 
        }
        else if (chance < 95) // 소당첨 (45%)
        {
            resultIndex = 1;
            rewardAmount = isAbyss ? abyssSmallWinGold : smallWinGold;
        }
        else // 대당첨 (5%)
        {
            resultIndex = 2;
            rewardAmount = isAbyss ? abyssBigWinGold : bigWinGold;
        }
        
        if (rewardAmount > 0)
        {
            SingletonPass<GameDataManager>.instance.AddGold(rewardAmount);
        }

        onCompleteWithResultIndex?.Invoke(resultIndex); 
    }
}
