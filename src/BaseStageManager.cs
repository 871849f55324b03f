using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 전투 씬의 기본 흐름(스테이지 세팅, 플레이어/적 세팅, 턴 알림, 승패 판정)을 관리하는 추상 매니저입니다.
/// 스테이지별 구현은 종료 흐름(EndSceneFlow) 등을 오버라이드합니다.
/// </summary>
public abstract class BaseStageManager : MonoBehaviour
{
    #region 델리게이트, 이벤트
    /// <summary>
    /// The isFirst flag marks the battle's opening turn for subscribers.
    /// </summary>
    public delegate void OnTurnStarted(bool isFirst);
    public delegate void OnBattleOver(bool isOver);

    public event OnTurnStarted OnTurnStartedHandler;
    public event OnBattleOver OnBattleOverHandler;
    #endregion

    #region 인스펙터 참조
    [Header("<Stage>")]
    [SerializeField] protected BackgroundScaleByScreen background;
    [SerializeField] protected StageZone stageZone;
    [SerializeField] protected ScrollSpawner scrollSpawner;

    [Header("<Entities>")]
    [SerializeField] protected Player player;

    [Header("<UI>")]
    [SerializeField] protected UIBattleTurnPanel uiTurnPanel;
    [SerializeField] protected UIBattleInfoPanel uiInfoPanel;
    #endregion

    #region 내부 상태
    protected bool isFirstTurn = true;

    /// <summary>월드에 스폰된 모든 적 목록</summary>
    protected List<Enemy> enemies = new List<Enemy>();

    /// <summary>승패 판정에 필수적인 주요 적 목록</summary>
    protected List<Enemy> mainEnemies = new List<Enemy>();

    protected Coroutine playerCoroutine;
    protected GameDataManager gameDataManager;

    /// <summary>턴 진행 상태(하위가 조건을 정의)</summary>
    protected eTurnState turnState;
    #endregion

    #region 유틸리티
    /// <summary>
    /// Counts as won when there are no main enemies at all; a null entry counts as alive.
    /// </summary>
    protected bool AreAllMainEnemiesDead()
    {
        return mainEnemies.Count > 0 && mainEnemies.All(m => m != null && m.IsDead)
            || mainEnemies.Count == 0;
    }

    /// <summary>
    /// 현재 맵에서 살아있는 적들을 반환하는 프로퍼티
    /// </summary>
    public List<Enemy> AliveEnemies =>
        enemies.Where(enemy => !enemy.IsDead).ToList();

    public Player Player => player;
    #endregion

    #region 생명주기
    protected virtual void Start()
    {
        gameDataManager = SingletonPass<GameDataManager>.instance;

        PlayBgm();

        // The spawner must be subscribed before Setup so it hears every turn notice.
        OnTurnStartedHandler += scrollSpawner.NewTurnStartEvent;

        // 초기 세팅이 모두 끝난 뒤 turnState를 Start로 설정합니다.
        Setup();
        // Set only after setup, so CheckEntityStatus can't treat setup as a finished state.
        turnState = eTurnState.Start;
    }
    #endregion

    #region 초기화(최소 정의)
    protected virtual void Setup()
    {
        SetupStage();
        SetupEntities();
    }

    /// <summary>
    /// 스테이지 세팅: 카메라 제어, 배경 크기, 스크롤 스폰기
    /// </summary>
    protected virtual void SetupStage()
    {
        stageZone.ControlCameraToStageZone();
        background.ControlBackgroundSizeByScreen();
        // The spawner zone is set before SetupSpawnerPayload, which subclasses use to add their
        // setup.
        scrollSpawner.SetZone();

        SetupSpawnerPayload();
    }

    /// <summary>템플릿: 엔티티 세팅</summary>
    protected virtual void SetupEntities()
    {
        SetupPlayer();
        SetupEnemies();
    }

    /// <summary>
    /// 플레이어 주입: 진행 데이터의 스탯·캐릭터·무기 설정 및 조준 이벤트 연결.
    /// </summary>
    protected virtual void SetupPlayer()
    {
        player.SetStat(gameDataManager.stageProgressData.saveStats);
        player.SetCharacter(gameDataManager.CurrentCharacterSO);
        player.SetWeapon(gameDataManager.CurrentCharacterSO.WeaponSO);

        // Subscribes on every call to SetupPlayer, so calling it twice makes the fade handler fire
        // twice.
        player.OnAiming += HandleAimingFade;
    }

    /// <summary>적 등장. 기본 구현 없음.</summary>
    protected virtual void SetupEnemies()
    {
    }
    #endregion

    #region 사운드
    protected virtual void PlayBgm()
    {
    }
    #endregion

    #region 루프
    /// <summary>플레이어 턴·적 턴 구분 없이 공용 훅(턴 스킬, 스폰 등). 기본은 스폰기 호출.</summary>
    protected void NotifyNewTurn(bool isFirst)
    {
        OnTurnStartedHandler?.Invoke(isFirst);
    }

    /// <summary>스폰기 세팅 후 스테이지별 추가 설정</summary>
    protected virtual void SetupSpawnerPayload() { }

    /// <summary>'스테이지 쪽' 조준 반응</summary>
    protected virtual void HandleAimingFade(bool onFade)
    {
        if (onFade)
        {
            uiInfoPanel?.DisappearPanel();
        }
        else
        {
            uiInfoPanel?.AppearPanel();
        }
    }
    #endregion

    #region 승패
    /// <summary>
    /// 전투 진행 상태 판단. 승리/패배 시 전투 종료 처리 후 <see cref="EndSceneFlow"/>를 시작합니다.
    /// </summary>
    public void CheckEntityStatus()
    {
        // Once won or lost, later calls return at once, so EndSceneFlow starts only one time.
        if (turnState == eTurnState.Won || turnState == eTurnState.Lost)
        {
            return;
        }

        // Player death is checked first, so a simultaneous wipe counts as a loss.
        if (player.IsDead)
        {
            turnState = eTurnState.Lost;
        }
        else if (AreAllMainEnemiesDead())
        {
            turnState = eTurnState.Won;
        }

        if (turnState == eTurnState.Lost || turnState == eTurnState.Won)
        {
            OnBattleOverHandler?.Invoke(true);

            gameDataManager.DescManager.ClosePopup();

            // StopCoroutine throws if playerCoroutine is null, so a subclass has to start it
            // before any check.
            StopCoroutine(playerCoroutine);
            StartCoroutine(EndSceneFlow());

            return;
        }

        // Sends false on every check that doesn't end the battle.
        OnBattleOverHandler?.Invoke(false);
    }

    protected abstract IEnumerator EndSceneFlow();

    /// <summary>승리 시 종료 흐름. 기본은 EndSceneFlow를 호출.</summary>
    protected virtual IEnumerator EndSceneFlow_Won()
    {
        yield return EndSceneFlow();
    }

    /// <summary>패배 시 종료 흐름. 기본은 EndSceneFlow를 호출.</summary>
    protected virtual IEnumerator EndSceneFlow_Lost()
    {
        yield return EndSceneFlow();
    }
    #endregion
}
