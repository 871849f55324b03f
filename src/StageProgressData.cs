using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// 스테이지 진행도 정보를 관리하는 데이터 구조체
/// </summary>
public class StageProgressData
{
    // 게임 버전
    public string gameVersion = "0.0.0";

    #region Fields
    /// <summary>
    /// Seconds accumulated from Time.time differences across sessions.
    /// </summary>
    public float playTime;
    public int selectCharacter;
    public int selectLevel;
    // 캐릭터 상태
    public SaveStats saveStats;
    public int gold;
    // 덱 리스트
    public List<SaveDeckData> playerDecks = new List<SaveDeckData>();
    public List<int> unlockDeckIDs = new List<int>();
    /// <summary>
    /// ID lists may hold duplicates, since UnlockReward appends without checking.
    /// </summary>
    public List<int> presentedRelicIDs = new List<int>();
    // 유물 리스트
    public List<int> ownedRelicIDs = new List<int>();
    public List<int> unlockRelicIDs = new List<int>();

    // 스테이지 정보
    // 층
    public int currentFloor;
    // 스테이지
    public int currentStageIndex;
    // 스테이지 좌표
    public int currentNodeIndex;
    /// <summary>
    /// Per-floor enemy index lists, reset by InitFloor.
    /// </summary>
    public List<int> weaklyEnemyIndex = new List<int>();
    public List<int> normalEnemyIndex = new List<int>();
    public List<int> eliteEnemyIndex = new List<int>();

    // 상점에서 구매한 유물 중 사라질 유물
    public List<TemporaryRelicSaveData> mysteryRelicList = new List<TemporaryRelicSaveData>();

    // 상점에서 카드삭제의 정화 사용횟수
    public int removeUseCount;

    public int weaklyEnemyCount;

    // 이벤트 유물 등장확률
    public float scrollRareBonusRate; // 고대의 필사본 외 유물 
    public bool isSpiritIncenseBurnerUsed; // 영혼 향로

    // 랜덤 이벤트 전투 등장 확률
    public int randomEventBattlePoint = 1;
    public int randomEventRewardPoint = 1;
    public int randomEventStorePoint = 1;

    // 경험치 퀘스트
    public ExpQuestData expQuestData = new ExpQuestData();
    #endregion

    /// <summary>
    /// Not reset by InitData; SetStartTime must run before the first SetProgressTime, or the first
    /// delta counts from 0.
    /// </summary>
    private float _startTime;

    public void InitData()
    {
        gameVersion = Application.version;

        playTime = 0;
        selectCharacter = 0;

        gold = 0;

        currentFloor = 0;
        currentStageIndex = 0;
        currentNodeIndex = 0;

        removeUseCount = 0;

        playerDecks = new List<SaveDeckData>();
        unlockDeckIDs = new List<int>();
        presentedRelicIDs = new List<int>();
        ownedRelicIDs = new List<int>();
        unlockRelicIDs = new List<int>();

        // Resets the floor enemy lists with a weak-enemy count of 0.
        InitFloor(0);

        mysteryRelicList = new List<TemporaryRelicSaveData>();

        // 이벤트 유물 등장확률
        randomEventBattlePoint = 1;
        randomEventRewardPoint = 1;
        randomEventStorePoint = 1;
        scrollRareBonusRate = 0f; // 고대의 필사본 외 유물 

        // 경험치 퀘스트
        expQuestData.InitData();

        isSpiritIncenseBurnerUsed = false;
    }

    public void InitFloor(int weaklyCount)
    {
        weaklyEnemyCount = weaklyCount;

        weaklyEnemyIndex = new List<int>();
        normalEnemyIndex = new List<int>();
        eliteEnemyIndex = new List<int>();
    }

    /// <summary>
    /// 플레이 타임 기록을 위한 시작 시간을 설정합니다.
    /// </summary>
    public void SetStartTime()
    {
        _startTime = Time.time;
    }

    /// <summary>
    /// 플레이 시간을 계산하고 업데이트합니다.
    /// </summary>
    public void SetProgressTime()
    {
        playTime += (Time.time - _startTime);
        // Restarting the mark prevents the same interval being added twice on the next call.
        _startTime = Time.time;
    }

    /// <summary>
    /// 보상을 언락하는 함수
    /// </summary>
    public void UnlockReward(PlayerCharacterSO characterSO, int level)
    {
        // Level is zero-based: 0 uses Level1Reward, up to 4 for Level5Reward; other values unlock
        // nothing. Even levels unlock cards, odd levels relics.
        switch (level)
        {
            case 0:
                foreach (ScrollSO scroll in characterSO.Level1Reward)
                {
                    unlockDeckIDs.Add(scroll.ID);
                }
                break;

            case 1:
                foreach (RelicSO relic in characterSO.Level2Reward)
                {
                    unlockRelicIDs.Add(relic.ID);
                }
                break;

            case 2:
                foreach (ScrollSO scroll in characterSO.Level3Reward)
                {
                    unlockDeckIDs.Add(scroll.ID);
                }
                break;

            case 3:
                foreach (RelicSO relic in characterSO.Level4Reward)
                {
                    unlockRelicIDs.Add(relic.ID);
                }
                break;

            case 4:
                foreach (ScrollSO scroll in characterSO.Level5Reward)
                {
                    unlockDeckIDs.Add(scroll.ID);
                }
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// 첫 스테이지의 첫 번째 노드인지 확인하는 함수
    /// </summary>
    public bool IsFisrtStageFirstNode()
    {
        // Node index 1 is treated as the first node, not 0.
        return currentFloor == 0 && currentNodeIndex == 1;
    }
}
