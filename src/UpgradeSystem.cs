using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Lean.Pool;
using Sirenix.Utilities;
using UnityEngine;

/// <summary>
/// 강화포인트 모으는 스테이지의 로직을 관리하는 매니저.
/// 플레이어가 투사체를 발사하고, 덱이 생성되는 과정을 도와줍니다.
/// </summary>
public class UpgradeSystem : BaseStageManager
{
    [SerializeField] private SpawnableSO spawnableSO;
    [SerializeField] private int spawnCount;
    private readonly int upgradeUnit = 3;

    [Header("<UI>")]
    [SerializeField] private UpgradeCountPanel upgradeCountPanel;
    [SerializeField] private UIDeckListPanel uiDeckListPanel;
    [SerializeField] private UIResultDeckListPanel uiResultDeckListPanel;
    
    private int getDeckCount;           // 덱 총 획득 갯수
    private int upgradeCount;           // 강화 UI 개방 개수 (getDeckCount를 upgradeUnit(=3)로 나눈 몫)
    
    protected override void Start()
    {
        base.Start();
        StartBattle();
    }

    protected override void PlayBgm()
    {
        AudioController.ReleaseMusic();
        AudioController.PlayMusic(AudioController.Music.upgradeRoomMusic);
    }

    protected override void SetupSpawnerPayload()
    {
        List<DeckData> payload = new List<DeckData>();
        for (int i = 0; i < spawnCount; i++)
        {
            payload.Add(new DeckData(spawnableSO));
        }
        var readOnlyPayload = payload.AsReadOnly();
        
        scrollSpawner.Setup(readOnlyPayload);
    }

    protected override void SetupEntities()
    {
        base.SetupEntities();
        player.OnEffectExecutedHandler += OnGainDeck;
    }

    private void StartBattle()
    {
        // Announces the turn first; PlayerTurn then waits on timers before starting the player's
        // turn.
        NotifyNewTurn(isFirstTurn);
        StartCoroutine(PlayerTurn());
    }

    private IEnumerator PlayerTurn()
    {
        yield return new WaitForSeconds(0.5f);
        uiTurnPanel.OpenTurnPanel();
        yield return new WaitForSeconds(0.5f);
        
        player.StartTurn(); // 턴을 시작하고, 이후 로직은 OnTurnStarted가 Fire될 때 동작
        
        // Each wait gates the next stage, so the deck use below only runs after firing, projectile
        // removal and scroll movement have all finished.
        yield return new WaitUntil(() => !player.CanAim);                       // 발사 대기
        yield return new WaitUntil(() => player.IsDestoryProjectileForCollect); // 투사체 사라짐 대기
        yield return new WaitUntil(() => player.ScrollCollector.IsFinishedDeckMove);            // 스크롤 이동 끝나고 대기
        yield return new WaitForSeconds(0.5f);
        
        // 남은 스크롤 덱 사용
        player.UseDeck(false);
        // Leftover scrolls are played out before leaving, so decks they grant still raise
        // upgradeCount through OnGainDeck.
        yield return new WaitUntil(() => !player.ScrollCollector.HasUsableScrolls);
        yield return new WaitForSeconds(1f);

        StartCoroutine(EndSceneFlow());
    }

    // 덱을 획득할 때 마다 강화 사용 가능 횟수 증가
    private void OnGainDeck()
    {
        getDeckCount++;
        // Integer division: every three collected decks open one upgrade, so 7 decks give 2 and 2
        // decks give 0.
        upgradeCount = getDeckCount / upgradeUnit;
        player.PlayPositiveAnim();
        
        // 강화 개수 안내 업데이트
        upgradeCountPanel.SetCountText(upgradeCount);
        Debug.Log("강화 아이템 획득 수 : " + getDeckCount);
    }

    protected override IEnumerator EndSceneFlow()
    {
        // 1. 업그레이드할 수 있는 덱리스트를 가져옴
        Debug.Log("총 획득한 업그레이드 횟수 : " + upgradeCount);
        List<DeckData> upgradeableDecks = gameDataManager.PlayerDeck.GetUpgradeableDecks();
        
        // 2. 횟수와 업그레이드가 가능한 덱리스트 중 적은 수를 업그레이드 횟수로 최종 결정
        upgradeCount = Mathf.Min(upgradeCount,upgradeableDecks.Count);
        // 3. UpgradeCount가 1개 이상 남아 있으면 강화 UI를 출력
        if (upgradeCount > 0)
        {
            // 이벤트 테이블을 출력하여 강화 하려는 덱을 선택
            uiDeckListPanel.OpenPanelMultiForUpgrade(upgradeableDecks, upgradeCount, Upgrade);
            // Saving and the scene change happen later in Upgrade, called back by the panel.
            yield break;
        }
        
        // 4. 강화 UI 체크
        // 만약 강화 UI를 키지 않았다면 = 강화 UI 횟수가 남아있지 않다면
        // 강화 현황 출력 UI를 생략하고 맵으로 넘어감
        SaveResult();
        NextScene();
    }
    
    // 강화 UI에서 강화 버튼 클릭시 강화
    public void Upgrade(List<DeckData> selects)
    {
        // 강화
        foreach (var select in selects)
        {
            select.Upgrade();
        }
        
        // Saves before the result panel opens, so the upgrades are stored even if the panel is not
        // finished.
        SaveResult(selects);
        
        // With an empty selection no result panel opens, so NextScene is not reached from here.
        if (!selects.IsNullOrEmpty())
        {
            void OnCompleted()
            {
                NextScene();
            }
            uiResultDeckListPanel.SetupForUpgradeResult(selects, OnCompleted);
        }
        
    }
    
    
    /// <summary>
    /// UpgradeRoomPlayer 강화 로직 처리 완료 후 호출
    /// 강화 결과 UI에서 모든 덱 리스트를 순차적으로 보여주기 전 완료 후에 호출
    /// </summary>
    public void SaveResult(List<DeckData> selects = null)
    {
        Debug.Log("강화 저장");
        gameDataManager.SetSaveDeckData();
        // Keeps only the highest upgrade count recorded in the quest data, never lowering it.
        if (gameDataManager.stageProgressData.expQuestData.upgradeCount < upgradeCount)
        {
            gameDataManager.stageProgressData.expQuestData.upgradeCount = upgradeCount;
        }
        gameDataManager.SavePlayerStat(player.CurrentHp);
        gameDataManager.SaveStageProgressData();
        
        // 강화 로그 기록
        if (!selects.IsNullOrEmpty())
        {
            selects.ForEach(select => 
                SingletonPass<UGSAnalyticsManager>.instance.RecordLog_DeckEvent(select, eItemEvent.Upgrade, gameDataManager.currentNode, eScene.UpgradeRoom));
        }   

        SingletonPass<UGSAnalyticsManager>.instance.RecordLog_HitDeckCount(Map.NodeType.Upgrade, getDeckCount,  SingletonPass<GameDataManager>.instance.stageProgressData.selectCharacter);
    }
    
    #region Button Handler
    /// <summary>
    /// 맵으로 돌아가는 버튼 이벤트
    /// </summary>
    public void NextScene()
    {
        // Despawns pooled objects before the scene change so none are left over in the map scene.
        LeanPool.DespawnAll();
        FadeSceneManager.Instance.LoadSceneWithFade("01_Map");
    }
    
    #endregion
}
