using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Sirenix.Utilities;
using UnityEngine;

/// <summary>
/// The battle scene's manager. It sets up the node's enemy group from the stage data, then loops
/// rounds: a new turn (statuses, enemy intents, scroll spawns), the player's turn (shoot, collect,
/// use the collected scrolls) and the enemies' turn (their patterns). CheckEntityStatus ends the
/// loop; a win goes on to the reward panel, or the result panel after the last boss, and a loss to
/// the result panel.
/// </summary>
public class BattleSystem : BaseStageManager
{
    public static BattleSystem instance;

    /// <summary> The player's collected scrolls have all landed in the deck. </summary>
    public event Action OnDeckCollectEnd;
    /// <summary> The enemies' turn begins. </summary>
    public event Action OnEnemyStartHandler;
    /// <summary> The player's turn is over, before its statuses tick. </summary>
    public event Action OnMyTurnEnded;

    [Header("<Battle>")]
    [Tooltip("Enemy slots, front (0) to back.")]
    [SerializeField] private List<Transform> enemyParent = new List<Transform>();
    [SerializeField] private ComboSystem comboSystem;
    [SerializeField] private MysteryBuffManager mysteryBuffMgr;

    [Header("<Battle UI>")]
    [SerializeField] private UIBattleRewardPanel uiBattleRewardPanel;
    [SerializeField] private UIBattleResultPanel uiBattleResultPanel;
    [SerializeField] private UIDeckListPanelNew uiDeckListPanelNew;
    [SerializeField] private UIWaitingSpawnDeckManager uiWaitingSpawnDeckManager;

    [HideInInspector] public bool isChallengeSuccessful;
    /// <summary> Set when an ability moved enemies between slots; the order is rebuilt after the enemies' turn. </summary>
    [HideInInspector] public bool isEnemyChangedPos;

    private StageEnemyData stageData;

    public List<Enemy> Enemies => enemies;
    public List<Enemy> MainEnemies => mainEnemies;
    public List<Transform> EnemyParent => enemyParent;
    public ScrollSpawner ScrollSpawner => scrollSpawner;
    public eEnemyGroup EnemyGroup => stageData.enemyGroup;
    public eTurnState TurnState => turnState;
    public int ExtraRewardCount { get; set; }
    public UIDeckListPanelNew UiDeckListPanelNew => uiDeckListPanelNew;
    public UIWaitingSpawnDeckManager UiWaitingSpawnDeckManager => uiWaitingSpawnDeckManager;

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// The whole round loop runs as playerCoroutine, so the battle check stops it at once.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        FadeSceneManager.Instance.FadeIn();
        playerCoroutine = StartCoroutine(BattleFlow());
    }

    protected override void PlayBgm()
    {
        AudioController.ReleaseMusic();
        AudioController.PlayMusic(gameDataManager.BossCheck() ? AudioController.Music.bossMusic : AudioController.Music.battleMusic);
    }

    #region Setup
    protected override void SetupStage()
    {
        // The background's renderer property is only filled by its sizing, so the sprite is set on the component.
        background.GetComponent<SpriteRenderer>().sprite = gameDataManager.GetStageBackground();
        base.SetupStage();
    }

    protected override void SetupSpawnerPayload()
    {
        scrollSpawner.Setup(gameDataManager.PlayerDeck.DeckList);
        gameDataManager.AbyssLevelManager.AbyssGhost(this);
    }

    /// <summary>
    /// Relics are set up once the enemies exist, since battle relics register on them.
    /// </summary>
    protected override void SetupEntities()
    {
        base.SetupEntities();

        player.RelicMgr.SetupForBattle();
        foreach (var enemy in enemies.ToList())
        {
            player.RelicMgr.Trigger(RelicEffectTrigger.OnBattleStart, enemy, enemy.EnemySO);
        }

        mysteryBuffMgr.Initialize(player, this);
    }

    protected override void SetupPlayer()
    {
        base.SetupPlayer();
        player.SetBattleSystem(this);
        player.OnEffectExecutedHandler += CheckEntityStatus;
        OnBattleOverHandler += player.Stop;
        comboSystem.SetCurrentEntity(player);
    }

    /// <summary>
    /// Enemy i of the group goes to slot i. Lists are filled before the data is set, because an
    /// ability may take its enemy out of MainEnemies while it is set up.
    /// </summary>
    protected override void SetupEnemies()
    {
        stageData = gameDataManager.GetStageData();
        List<EnemySO> enemyList = stageData.stageEnemySO.EnemyList;

        for (int i = 0; i < enemyList.Count; i++)
        {
            EnemySO enemySO = enemyList[i];
            Enemy enemy = Instantiate(enemySO.EnemyObj, enemyParent[i]).GetComponent<Enemy>();

            enemy.SetBattleSystem(this);
            enemy.OnEffectExecutedHandler += CheckEntityStatus;
            OnBattleOverHandler += enemy.Stop;

            enemies.Add(enemy);
            mainEnemies.Add(enemy);

            enemy.SetEnemyData(enemySO);
            int maxHp = AbyssEnemyHp(enemySO);
            enemy.SetStat(new SaveStats(maxHp, maxHp));
        }
    }

    private int AbyssEnemyHp(EnemySO enemySO)
    {
        int hp = enemySO.GetHp();
        switch (enemySO.EnemyKind)
        {
            case EnemyKind.Elite:
                return gameDataManager.AbyssLevelManager.EliteEnemyHp(hp);
            case EnemyKind.Boss:
                return gameDataManager.AbyssLevelManager.BossEnemyHp(hp);
            default:
                return gameDataManager.AbyssLevelManager.NormalEnemyHp(hp);
        }
    }
    #endregion

    #region Called by effects and abilities
    public void ComputeEnemyState()
    {
        foreach (var enemy in enemies)
        {
            enemy.ComputeState();
        }
    }

    public void CreateObstacles(int count)
    {
        scrollSpawner.SpawnRandomObstacle(count);
    }

    public void ClearCombo()
    {
        comboSystem.ClearCombo();
    }

    /// <summary>
    /// A scroll removed from the deck mid-battle also leaves the spawn lists.
    /// </summary>
    public void RemoveDeckInBattle(DeckData deckData)
    {
        scrollSpawner.RemoveFromSpawnLists(deckData);
    }

    protected override void HandleAimingFade(bool onFade)
    {
        base.HandleAimingFade(onFade);

        foreach (var enemy in AliveEnemies)
        {
            enemy.FadeInFog(onFade);
        }
    }
    #endregion

    #region Turn loop
    private IEnumerator BattleFlow()
    {
        bool isRelicShown = false;
        StartCoroutine(player.RelicMgr.ShowRelicStartEffects(() => isRelicShown = true));
        yield return new WaitUntil(() => isRelicShown);

        while (true)
        {
            yield return PlayerTurn();
            yield return EnemyTurn();
        }
    }

    /// <summary>
    /// Status ticks, the enemies' next intents, scroll debuff countdowns, then the spawn for the new
    /// turn. Only the first turn counts as first.
    /// </summary>
    private IEnumerator SetNewTurn()
    {
        player.StatusMgr.OnTurnEnd();
        foreach (var enemy in AliveEnemies)
        {
            enemy.StatusMgr.OnTurnEnd();
            enemy.EnemyPatternSetup(player);
        }

        yield return new WaitForSeconds(0.5f);

        player.StatusMgr.OnTurnStart();
        foreach (var enemy in AliveEnemies)
        {
            enemy.StatusMgr.OnTurnStart();
        }

        foreach (var info in scrollSpawner.SpawnedList.ToList())
        {
            if (info.CurrentItem != null)
                info.CurrentItem.UpdateDebuffTurn();
        }

        NotifyNewTurn(isFirstTurn);
        if (isFirstTurn)
        {
            isFirstTurn = false;
            scrollSpawner.EndInitialPhase();
        }
    }

    /// <summary>
    /// One shot, plus one per extra-shot relic. After each shot: the combo closes, the collected
    /// scrolls land and are ordered, then they are used as the deck. A fainted player skips the
    /// shooting.
    /// </summary>
    private IEnumerator PlayerTurn()
    {
        turnState = eTurnState.PlayerTurn;
        uiTurnPanel.OpenTurnPanel(turnState);
        yield return new WaitForSeconds(1.7f);
        yield return SetNewTurn();

        player.StartTurn();
        // Turn-start poison or bleeding can end the battle before any shot.
        CheckEntityStatus();

        int shotCount = player.StatusMgr.HasDebuffType(eDebuffType.Fainting) ? 0 : 1 + player.RelicMgr.GetTotalExtraShots();
        for (int shot = 0; shot < shotCount; shot++)
        {
            if (shot > 0)
            {
                player.PrepareForExtraShot();
            }

            yield return new WaitUntil(() => !player.CanAim);
            yield return new WaitUntil(() => player.IsDestoryProjectileForCollect);
            ClearCombo();
            CheckEntityStatus();

            yield return new WaitUntil(() => player.ScrollCollector.IsFinishedDeckMove);
            ArrangeCollectedScrolls();
            OnDeckCollectEnd?.Invoke();
            player.RelicMgr.Trigger(RelicEffectTrigger.AfterScrollCollectPhase, player);

            yield return new WaitForSeconds(1f);
            scrollSpawner.NotifyDeckStateChanged();
            player.UseDeck(true);

            yield return new WaitUntil(() => !player.ScrollCollector.HasUsableScrolls);
            yield return new WaitForSeconds(0.5f);
        }

        player.TurnOver();
        OnMyTurnEnded?.Invoke();
        player.RelicMgr.Trigger(RelicEffectTrigger.PlayerTurnEnd, player);
        player.StatusMgr.OnMyTurnEnd();

        yield return new WaitUntil(() => !player.enemyActionTime);
    }

    /// <summary>
    /// Disarray shuffles the collected scrolls (using up one turn of it); scrolls that must go
    /// first are then moved to the front.
    /// </summary>
    private void ArrangeCollectedScrolls()
    {
        ScrollCollector collector = player.ScrollCollector;
        if (player.StatusMgr.HasDebuffType(eDebuffType.Disarray))
        {
            collector.CollectedScrolls.Shuffle();
            foreach (var collected in collector.CollectedScrolls)
            {
                collected.orbObject.transform.SetAsLastSibling();
            }
            player.StatusMgr.ExcuteDisarray();
        }

        collector.SortCollectedScrolls();
    }

    /// <summary>
    /// Every enemy starts its turn, then each living one plays its patterns in slot order. Dead
    /// enemies still have their turn-end statuses processed.
    /// </summary>
    private IEnumerator EnemyTurn()
    {
        turnState = eTurnState.EnemyTurn;
        uiTurnPanel.OpenTurnPanel(turnState);
        yield return new WaitForSeconds(1.5f);

        OnEnemyStartHandler?.Invoke();

        // A snapshot, since abilities add and remove enemies while patterns play.
        List<Enemy> copyEnemies = enemies.ToList();

        foreach (var enemy in copyEnemies)
        {
            enemy.StartTurn();
        }
        CheckEntityStatus();

        yield return new WaitForSeconds(0.5f);

        foreach (var enemy in copyEnemies)
        {
            if (!enemy.IsDead)
            {
                StartCoroutine(enemy.EnemyPatternPlay(player));
                yield return new WaitUntil(() => enemy.isPatternEnd);
                yield return new WaitUntil(() => !enemy.enemyActionTime && !player.enemyActionTime);
                yield return new WaitForSeconds(1f);
            }

            enemy.StatusMgr.OnMyTurnEnd();
        }

        if (isEnemyChangedPos)
        {
            isEnemyChangedPos = false;
            List<Enemy> ordered = enemies.OrderBy(enemy => enemyParent.IndexOf(enemy.transform.parent)).ToList();
            enemies.Clear();
            enemies.AddRange(ordered);
        }
    }
    #endregion

    #region End
    protected override IEnumerator EndSceneFlow()
    {
        player.TurnOver();
        comboSystem.ClearCurrentEntity();

        yield return new WaitForSeconds(1.5f);
        player.DeckEffectManager.ClearAll();

        if (turnState == eTurnState.Won)
        {
            yield return EndSceneFlow_Won();
        }
        else
        {
            yield return EndSceneFlow_Lost();
        }
    }

    /// <summary>
    /// Battle-end relics run before the reward panel opens, since they can add reward choices.
    /// After the top floor's boss the run is cleared instead.
    /// </summary>
    protected override IEnumerator EndSceneFlow_Won()
    {
        AudioController.PlaySound(AudioController.Sounds.battleWin);
        player.SuccessAnim();
        player.RelicMgr.Trigger(RelicEffectTrigger.OnBattleEnd, player);

        if (EnemyGroup == eEnemyGroup.Weakly)
        {
            gameDataManager.stageProgressData.weaklyEnemyCount--;
        }

        yield return new WaitForSeconds(1f);

        if (gameDataManager.BossCheck() && gameDataManager.stageProgressData.currentFloor == gameDataManager.FloorSO.TopFloor)
        {
            ShowResult(eResultType.Clear);
            yield break;
        }

        int gold = gameDataManager.AbyssLevelManager.DropGold(stageData.stageEnemySO.RewardGold);
        gold = gameDataManager.GoldRelicBuff(gold, player.RelicMgr) + mysteryBuffMgr.GetBattleEndGoldBonus();
        gameDataManager.AddGold(gold);

        uiBattleRewardPanel.brpGoldVal = gold;
        uiBattleRewardPanel.gameObject.SetActive(true);
    }

    protected override IEnumerator EndSceneFlow_Lost()
    {
        AudioController.PlaySound(AudioController.Sounds.battleLose);
        yield return new WaitForSeconds(1f);

        ShowResult(eResultType.Fail);
    }

    private void ShowResult(eResultType result)
    {
        SingletonPass<UGSAnalyticsManager>.instance.RecordLog_FinishedStage(result,
            gameDataManager.stageProgressData, gameDataManager.currentNode, EnemyGroup,
            gameDataManager.mapDataSave.preEnemyIndex);

        uiBattleResultPanel.SetBRPType(result);
        uiBattleResultPanel.gameObject.SetActive(true);
    }
    #endregion
}
