/*
 * Runs a scripted tutorial battle on top of BaseStageManager. The setup overrides build the
 * tutorial deck, show the player lying down, hide the enemies and zoom the camera in;
 * StartTutorial then plays Phase1 to Phase3 in order. The phases mix localized player messages,
 * each released by msgConfirmBtn, with video guides and turn loops. When a player turn misses its
 * goal, the loop replays a hint instead of giving the enemy a turn. ShowMessage advances the
 * shared messageNum to number the keys, and EndSceneFlow plays Phase4, saves the clear flag and
 * loads the map.
 */
using I2.Loc;
using AYellowpaper.SerializedCollections;
using DG.Tweening;
using Sirenix.Utilities;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;

/// <summary>
/// 영상 튜토리얼 재생
/// I2 Localization 연결 완료
/// </summary>

public class TutorialManager : BaseStageManager
{
    [SerializeField] private List<Transform> enemyParent = new List<Transform>();
    [Header("Tutorial Setup")]
    [SerializeField] private BattleSystem battleSystem;
    [SerializeField] private StageEnemySO stageEnemySO;
    [SerializeField] private PlayerCharacterSO characterSO;
    [SerializeField] private WeaponSO weaponSO;
    /// <summary>
    /// Maps each SpawnableSO to how many copies of it go into the deck.
    /// </summary>
    [SerializeField] private SerializedDictionary<SpawnableSO, int> spawnableSOs;
    [SerializeField] private GameObject[] activeForSpawnZone;

    [Header("<Tutorial UI>")]
    [SerializeField] private TutorialGuidePanel guidePanel;
    [SerializeField] private VideoClip[] tutorialVideos;
    [SerializeField] private Button msgConfirmBtn;
    [SerializeField] private Button skipBtn;
    [SerializeField] private DragAnimation dragAnimation;

    private bool isMsgConfirmed = false;
    /// <summary>
    /// Whether the last player turn met its phase goal; false makes the next PlayerTurn skip the
    /// turn panel and SetNewTurn, so the player simply retries.
    /// </summary>
    private bool successTurn = true;
    /// <summary>
    /// Stays false until Phase3, so SetNewTurn does not notify new turns before then.
    /// </summary>
    private bool shouldSpawnDeck;
    private int messageNum;
    /// <summary>
    /// Holds the enemy created last in SetupEnemies; the phases read its HP and death state.
    /// </summary>
    private Enemy enemy;

    private Camera mainCamera;
    /// <summary>
    /// Captured in SetupTutorial before zooming in, so Phase1 can tween back to it.
    /// </summary>
    private float originalCamSize;
    private Vector3 originZoomPos = new Vector3(0, 0, -10);
    private float firstCamSize = 3;
    private Vector3 firstZoomPos = new Vector3(-3.72f, -1.5f, -10f);

    protected override void Start()
    {
        base.Start();
        FadeSceneManager.Instance.FadeIn();
        StartCoroutine(StartTutorial());

        msgConfirmBtn.onClick.AddListener(() => isMsgConfirmed = true);
        // Saves the clear flag before leaving, so skipping counts the same as finishing.
        skipBtn.onClick.AddListener(() =>
        {
            SaveTutorialClearData();
            FadeSceneManager.Instance.LoadSceneWithFade("01_Map");
        });
    }

    protected override void PlayBgm()
    {
        AudioController.ReleaseMusic();
        AudioController.PlayMusic(AudioController.Music.tutorialMusic);
    }

    protected override void SetupSpawnerPayload()
    {
        List<DeckData> payload = new List<DeckData>();
        // Expands counts into single entries: {A: 2, B: 1} gives [A, A, B].
        foreach ((SpawnableSO spawnable, int dataCount) in spawnableSOs)
        {
            for (int i = 0; i < dataCount; i++)
            {
                payload.Add(new DeckData(spawnable));
            }
        }

        scrollSpawner.Setup(payload.AsReadOnly());
    }

    protected override void Setup()
    {
        base.Setup();
        SetupTutorial();
    }

    protected override void SetupEntities()
    {
        base.SetupEntities();
        List<Entity> entities = new List<Entity>()
        {
            player,
            enemy
        };

        // The player and the enemy field both report effects to CheckEntityStatus and stop when
        // the battle ends.
        foreach (Entity entity in entities)
        {
            entity.OnEffectExecutedHandler += CheckEntityStatus;
            OnBattleOverHandler += entity.Stop;
        }
    }

    protected override void SetupPlayer()
    {
        int maxHp = characterSO.Stats.DefaultMaxHp;
        player.SetStat(new SaveStats(maxHp, maxHp));
        player.SetCharacter(characterSO);
        player.SetWeapon(weaponSO);
        // With the animator off the "Die" sprite stays in place until Phase1 turns it back on.
        player.Graphics.Animator.enabled = false;
        player.Graphics.SetSprite("Die");
        player.ShowEntity(true, 0.8f);
        player.ShowEntityStatUI(false);
        player.SetBattleSystem(this);
    }

    protected override void SetupEnemies()
    {
        for (int i = 0; i < stageEnemySO.EnemyList.Count; i++)
        {
            var enemyData = stageEnemySO.EnemyList[i];
            // Every enemy goes under the first parent and replaces the enemy field, so with
            // several entries only the last one is revealed and tracked by the phases.
            enemy = Instantiate(enemyData.EnemyObj, enemyParent[0]).GetComponent<Enemy>();
            enemy.gameObject.SetActive(false);
            enemy.ShowEntity(false, 0f);
            enemy.ShowEntityStatUI(false);

            int variantIndex = -1;
            enemy.SetEnemyData(enemyData, variantIndex);

            int maxHp = enemyData.GetHp();
            enemy.SetStat(new SaveStats(maxHp, maxHp));

            mainEnemies.Add(enemy);
            enemies.Add(enemy);
        }
    }

    private void SetupTutorial()
    {
        // Spawn-zone objects stay off until Phase3.
        activeForSpawnZone.ForEach(element => element.SetActive(false));

        mainCamera = Camera.main;
        originalCamSize = mainCamera.orthographicSize;
        mainCamera.transform.SetPositionAndRotation(firstZoomPos, Quaternion.identity);
        mainCamera.orthographicSize = firstCamSize;
    }

    private IEnumerator StartTutorial()
    {
        yield return new WaitForSeconds(1f);
        yield return Phase1();
        yield return Phase2();
        yield return Phase3();
    }

    private IEnumerator Phase1()
    {
        messageNum = 0;
        yield return new WaitForSeconds(2f);
        PlayerWiggle();
        yield return new WaitForSeconds(2.5f);
        player.ShowEntity(true, 0.5f);
        player.Graphics.Animator.enabled = true;
        yield return new WaitForSeconds(0.5f);

        // ShowMessage advances messageNum and each key is built before its call, so these six
        // calls show Phase_1_Player_0 to Phase_1_Player_5.
        yield return ShowMessage($"Tutorial/Phase_1_Player_{messageNum}");
        yield return ShowMessage($"Tutorial/Phase_1_Player_{messageNum}");
        yield return new WaitForSeconds(1f);

        // Moves halfway out, from (-3.72, -1.5, -10) toward (0, 0, -10), landing at (-1.86, -0.75,
        // -10), with the size halfway between 3 and the original.
        mainCamera.transform.DOMove(Vector3.Lerp(firstZoomPos, originZoomPos, 0.5f), 1f);
        mainCamera.DOOrthoSize((firstCamSize + originalCamSize) / 2, 1f);
        yield return new WaitForSeconds(1f);

        yield return ShowMessage($"Tutorial/Phase_1_Player_{messageNum}");

        mainCamera.transform.DOMove(new Vector3(0, 0, -10), 1f);
        mainCamera.DOOrthoSize(originalCamSize, 1f);

        AudioController.ReleaseMusic();

        yield return new WaitForSeconds(1f);
        AudioController.PlayMusic(AudioController.Music.battleMusic);
        AudioController.PlaySound(AudioController.Sounds.ghostIn);

        enemy.gameObject.SetActive(true);
        enemy.ShowEntity(true, 0.8f);
        yield return new WaitForSeconds(2f);

        yield return ShowMessage($"Tutorial/Phase_1_Player_{messageNum}");
        yield return ShowMessage($"Tutorial/Phase_1_Player_{messageNum}");
        yield return ShowMessage($"Tutorial/Phase_1_Player_{messageNum}");
    }

    private IEnumerator Phase2()
    {
        messageNum = 0;
        // The video guide does not advance messageNum, so a failed turn below replays
        // Phase_2_Player_0.
        yield return ShowVideoGuide(tutorialVideos[0], "Tutorial/Phase_2_Guide", "ToEnemy");
        player.ShowEntityStatUI(true);
        enemy.ShowEntityStatUI(true);

        int cashingMsgNum = messageNum;
        int prevEnemyHp = enemy.CurrentHp;
        successTurn = true;

        // Ends only when enemy attacks bring the player to 70 HP or less, and enemies act only
        // after successful player turns.
        while (player.CurrentHp > 70)
        {
            yield return playerCoroutine = StartCoroutine(PlayerTurn());
            // A turn succeeds if it lowered the enemy's HP at all.
            successTurn = prevEnemyHp > enemy.CurrentHp;
            prevEnemyHp = enemy.CurrentHp;

            if (!successTurn)
            {
                messageNum = cashingMsgNum;
                yield return ShowMessage($"Tutorial/Phase_2_Player_{messageNum}");
            }
            else
            {
                yield return EnemyTurn();
            }
        }
    }

    private IEnumerator Phase3()
    {
        messageNum = 0;
        activeForSpawnZone.ForEach(element => element.SetActive(true));

        yield return ShowMessage($"Tutorial/Phase_3_Player_{messageNum}");
        yield return ShowMessage($"Tutorial/Phase_3_Player_{messageNum}");
        yield return new WaitForSeconds(0.5f);

        // From here SetNewTurn notifies new turns, and the spawner's turn event runs once now.
        shouldSpawnDeck = true;
        scrollSpawner.NewTurnStartEvent(false);
        yield return new WaitForSeconds(1.5f);

        yield return ShowMessage($"Tutorial/Phase_3_Player_{messageNum}");
        yield return ShowMessage($"Tutorial/Phase_3_Player_{messageNum}");

        yield return ShowVideoGuide(tutorialVideos[1], "Tutorial/Phase_3_Guide", "ToDeck");

        // Four messages have been shown by now, so this is 4 and each failed turn replays
        // Phase_3_Player_4 and Phase_3_Player_5.
        int cashingMsgNum = messageNum;
        int prevEnemyHp = enemy.CurrentHp;
        successTurn = true;

        while (!enemy.IsDead)
        {
            yield return playerCoroutine = StartCoroutine(PlayerTurn());
            // Once the enemy dies, the success check and enemy turn are skipped.
            if (enemy.IsDead)
                break;

            // Needs at least 5 damage: enemy HP going from 30 to 26 is 4 and counts as a failure.
            successTurn = (prevEnemyHp - enemy.CurrentHp >= 5);
            prevEnemyHp = enemy.CurrentHp;

            if (!successTurn)
            {
                messageNum = cashingMsgNum;
                yield return ShowMessage($"Tutorial/Phase_3_Player_{messageNum}");
                yield return ShowMessage($"Tutorial/Phase_3_Player_{messageNum}");
            }
            else
            {
                yield return EnemyTurn();
            }
        }
    }

    private IEnumerator Phase4()
    {
        messageNum = 0;
        yield return new WaitForSeconds(1f);
        // Empties the player's collected scrolls before the closing messages.
        player.ScrollCollector.Clear();

        yield return ShowMessage($"Tutorial/Phase_4_Player_{messageNum}");
        yield return ShowMessage($"Tutorial/Phase_4_Player_{messageNum}");

        guidePanel.ShowTutorialClear();
    }

    /// <summary>
    /// Phase4 and the clear panel play before the flag is saved, and the map loads two seconds
    /// after that.
    /// </summary>
    protected override IEnumerator EndSceneFlow()
    {
        yield return Phase4();
        SaveTutorialClearData();
        yield return new WaitForSeconds(2f);
        FadeSceneManager.Instance.LoadSceneWithFade("01_Map");
        yield return null;
    }

    private IEnumerator SetNewTurn()
    {
        // Ends the player's statuses, has each enemy set up its next pattern against the player,
        // then starts the statuses again half a second later.
        player.StatusMgr.OnTurnEnd();
        foreach (var enemy in mainEnemies)
        {
            enemy.EnemyPatternSetup(player);
        }

        yield return new WaitForSeconds(0.5f);

        player.StatusMgr.OnTurnStart();

        if (shouldSpawnDeck)
        {
            NotifyNewTurn(isFirstTurn);
        }
        yield return null;
    }

    private IEnumerator PlayerTurn()
    {
        turnState = eTurnState.PlayerTurn;

        // After a failed turn the panel and SetNewTurn are skipped, so statuses do not tick over
        // for a retry.
        if (successTurn)
        {
            uiTurnPanel.OpenTurnPanel(turnState);
            yield return new WaitForSeconds(1.7f);
            yield return StartCoroutine(SetNewTurn());
        }

        player.StartTurn();

        // Waits for aiming to end and the projectile to be destroyed for collection, checks for a
        // result, then waits for the collected deck to finish moving before using it.
        yield return new WaitUntil(() => !player.CanAim);
        yield return new WaitUntil(() => player.IsDestoryProjectileForCollect);
        CheckEntityStatus();

        yield return new WaitUntil(() => player.ScrollCollector.IsFinishedDeckMove);
        yield return new WaitForSeconds(1f);
        scrollSpawner.NotifyDeckStateChanged();
        player.UseDeck(true);

        // The turn ends once no usable scrolls remain.
        yield return new WaitUntil(() => !player.ScrollCollector.HasUsableScrolls);
        yield return new WaitForSeconds(0.5f);
    }

    private IEnumerator EnemyTurn()
    {
        turnState = eTurnState.EnemyTurn;
        uiTurnPanel.OpenTurnPanel(turnState);
        yield return new WaitForSeconds(1.5f);

        // Iterating a copy keeps changes to mainEnemies during the turn from breaking the loops.
        List<Enemy> copyEnemies = mainEnemies.ToList();

        foreach (var enemy in copyEnemies)
        {
            enemy.StartTurn();
        }

        yield return new WaitForSeconds(0.5f);

        // Living enemies act one at a time, each waiting for its pattern to end plus a second;
        // dead ones still get their end-of-turn status step.
        foreach (var enemy in copyEnemies)
        {
            if (!enemy.IsDead)
            {
                StartCoroutine(enemy.EnemyPatternPlay(player));
                yield return new WaitUntil(() => enemy.isPatternEnd);
                yield return new WaitForSeconds(1f);
            }

            enemy.StatusMgr.OnMyTurnEnd();
        }

        if (turnState == eTurnState.Won || turnState == eTurnState.Lost)
            yield break;

        yield return null;
    }

    private IEnumerator ShowVideoGuide(VideoClip clip, string msgKey, string dragTriggerName)
    {
        // StartGuide subscribes this handler and PlayVideo also calls it, so the drag hint replays
        // whenever the clip starts or loops; confirm hides it, and the panel clears both handlers
        // afterwards.
        guidePanel.OnVideoClipLoopEnd += (vp) =>
        {
            dragAnimation.SetTrigger(dragTriggerName);
        };
        guidePanel.OnTutorialEnd += () =>
        {
            dragAnimation.Hide();
        };

        // A single clip means the message key is used without a page suffix.
        yield return guidePanel.StartGuide(new VideoClip[] { clip }, msgKey);
    }

    private void PlayerWiggle()
    {
        // Nudges right, pauses, then nudges left: 0.4 + 0.5 + 0.3 = 1.2 seconds, inside Phase1's
        // 2.5-second wait.
        Sequence seq = DOTween.Sequence();
        seq.Append(player.transform.DOPunchPosition(new Vector3(0.08f, 0f, 0f), 0.4f, 10, 0.6f, false));
        seq.AppendInterval(0.5f);
        seq.Append(player.transform.DOPunchPosition(new Vector3(-0.08f, 0f, 0f), 0.3f, 10, 0.5f, false));
    }

    private void SaveTutorialClearData()
    {
        gameDataManager.slotsaveData.isClearTutorial = true;
        gameDataManager.SaveSlotData();
    }

    private IEnumerator ShowMessage(string msg)
    {
        // Cleared first, so a click from an earlier message cannot release this one.
        isMsgConfirmed = false;
        AudioController.PlaySound(AudioController.Sounds.messageOpen, 0.5f);
        player.SetMassageActive(msg, false);
        msgConfirmBtn.gameObject.SetActive(true);

        yield return new WaitUntil(() => isMsgConfirmed);

        player.HideMessage();
        msgConfirmBtn.gameObject.SetActive(false);
        // Advancing here lets the next call with the same template show the next key.
        messageNum++;
    }
}
