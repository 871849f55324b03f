/*
 * Runs a boss that builds a fear count on the player and escalates through engulf levels as that
 * count grows. SetAbility hooks AbilityBranch to the enemy's ability event and PlayerDeckUseCheck
 * to the player's deck use, and spawns the fog particle and two hidden overlay screens.
 * SelectPatternIndex picks the turn's pattern and AbilityBranch performs it. Each change to
 * fearStack made here goes through FearValueChanged, which refreshes the fear buff text and lets
 * Engulf move fearLevel between 0 and 3. Rising levels play Cor_EngulfMotion and turn on the
 * overlays or the Question scroll debuff. At level 3 the pattern is forced to The End, which hits
 * the player and resets fear to zero.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using I2.Loc;
using Lean.Pool;
using UnityEngine;

public class EclipsingTerrorAbility : EnemyAbilityBase
{
    // Порог падения страха <NeedFearStack>
    private int whisperFearStack = 1; // Увеличение порога атакой <WhisperFearStack = 1>
    private int gluttonyFearStackDown = 1; // Уменьшение порога атакой <GluttonyFearStacDown = 1>
    private int gluttonyStrangthUp = 1; // Сила <GluttonyStrangthUp = 1>
    private int needDeckForFearStack = 5; // Использования колоды для увеличения страха <NeedDeckForFearStack = 5>
    private int theEndDamage = 50; // Урон конца <TheEndDamage = 50>
    /// <summary>
    /// Width of each fear band: with 5, Engulf maps fearStack 0–4 to level 0, 5–9 to level 1, 10–14
    /// to level 2 and 15 or more to level 3.
    /// </summary>
    private int fearStackInterval = 5; // Интервал страха <NeedFearStack = 5>
    /// <summary>
    /// Last three pattern indices picked by SelectPatternIndex, oldest first; the pattern forced at
    /// fear level 3 is not recorded.
    /// </summary>
    private List<int> patternPreList = new List<int>();

    [Space(20f)] [SerializeField] private EnemySO lampLightSO;
    [SerializeField] private GameObject fearFogParticleObj;
    [SerializeField] private GameObject engulfScreenObj;

    // BuffIcon
    [SerializeField] private BuffIcon fearIcon;
    [SerializeField] private BuffIcon whisperIcon;
    [SerializeField] private BuffIcon gluttonyIcon;
    [SerializeField] private BuffIcon engulfIcon;
    [SerializeField] private BuffIcon theEndIcon;

    // Particle
    [SerializeField] private GameObject whisperPlayerEff;
    [SerializeField] private ParticleSystem gluttonyStartEff;
    [SerializeField] private ParticleSystem gluttonyEndEff;
    [SerializeField] private ParticleSystem engulfStartEff;
    [SerializeField] private ParticleSystem engulfEndEff;
    [SerializeField] private GameObject engulfSpawnEff;
    [SerializeField] private ParticleSystem theEndStartEff;
    [SerializeField] private ParticleSystem theEndFinishEff;
    [SerializeField] private ParticleSystem stundEff;

    // Sound
    [SerializeField] private AudioClip whisperSnd;
    [SerializeField] private AudioClip gluttonyStartSnd;
    [SerializeField] private AudioClip gluttonyEndSnd;
    [SerializeField] private AudioClip engulfStartSnd;
    [SerializeField] private AudioClip engulfEndSnd;
    [SerializeField] private AudioClip theEndStartSnd;
    [SerializeField] private AudioClip theEndFinishSnd;
    [SerializeField] private AudioClip stundSnd;

    // pre
    private DescInfo fearDescInfo;
    private DescInfo whisperDescInfo;
    private DescInfo gluttonyDescInfo;
    private DescInfo engulfDescInfo;
    private DescInfo theEndDescInfo;
    private UIEntityBuffItem fearBuffItem;
    private UIEntityBuffItem engulfBuffItem;
    /// <summary>
    /// The End damage after the enemy's damage modifiers, set by AbilityComputeState and formatted
    /// into The End description; it stays 0 until that runs.
    /// </summary>
    private int tempTheEndDamage;

    /// <summary>
    /// Current engulf level 0–3, changed only by Engulf; it sets the fog size and which engulf
    /// effects are on.
    /// </summary>
    private int fearLevel;
    /// <summary>
    /// Fear count on the player: raised by Whisper and by every fifth deck use, lowered by Gluttony
    /// and reset to 0 by The End.
    /// </summary>
    public int fearStack;
    /// <summary>
    /// Deck uses counted toward the next fear stack, reset each time it reaches
    /// needDeckForFearStack.
    /// </summary>
    private int useDeckCount;

    /// <summary>
    /// Pattern picked this turn; read by AbilityBranch, UpdateDescriptionText and
    /// AbilityComputeState.
    /// </summary>
    private int patternIndex;

    public Enemy SelfEnemy
    {
        get { return _selfEnemy; }
    }

    public int FearLevel
    {
        get { return fearLevel; }
    }

    /// <summary>
    /// True from FaintingForHope until a status change finds the Fainting debuff gone; stops
    /// FaintingRemove from acting when no faint is pending.
    /// </summary>
    private bool isFainting;
    private ParticleSystemRenderer fearFogParticleRenderer;
    private GameObject deckListEngulfScreen;
    private GameObject spawnDeckListEngulfScreen;
    /// <summary>
    /// Looked up lazily on the first SelectPatternIndex call, from the second enemy slot.
    /// </summary>
    private LampLIghtAbility lampLightAbility;

    public override void SetAbility()
    {
        // Parents the boss under the third enemy slot and snaps its local X to 0 with a
        // zero-duration tween.
        _selfEnemy.transform.SetParent(_battleSystem.EnemyParent[2]);
        _selfEnemy.transform.DOLocalMoveX(0, 0, false);
        _isSelectPattern = true;
        _selfEnemy.OnAbilityHandler += AbilityBranch;
        _battleSystem.Player.OnUseDeck += PlayerDeckUseCheck;
        // Builds all description infos; UpdateTheEnd runs last of the pattern updaters, so
        // _descInfo and _Icon start on The End until a pattern is picked.
        UpdateFear();
        UpdateWhisper();
        UpdateGluttony();
        UpdateEngulf();
        UpdateTheEnd();

        // Created after UpdateFear, so that first call skips the list lookup; later UpdateFear
        // calls find this item in the player's list by its icon.
        fearBuffItem =
            Singleton<EnemyActionManager>.instance.ShowAbilityItem(_battleSystem.Player.BuffParent, 0, fearDescInfo,
                fearIcon);
        _battleSystem.Player.BuffAbilityList.Add(fearBuffItem);
        engulfBuffItem = Singleton<EnemyActionManager>.instance.ShowAbilityItem(_selfEnemy.BuffParent, 0,
            engulfDescInfo, engulfIcon, false);
        _selfEnemy.BuffAbilityList.Add(engulfBuffItem);
        // Fog particle whose particle size Engulf and Cor_EngulfMotion tween to match the fear
        // level.
        fearFogParticleRenderer = LeanPool
            .Spawn(fearFogParticleObj, _battleSystem.ScrollSpawner.transform, false)
            .GetComponent<ParticleSystemRenderer>();
        deckListEngulfScreen = LeanPool.Spawn(engulfScreenObj,
            _battleSystem.UiDeckListPanelNew.DeckListScrollRect.transform, false);
        spawnDeckListEngulfScreen = LeanPool.Spawn(engulfScreenObj,
            _battleSystem.UiWaitingSpawnDeckManager.HoverRoot, false);
        // Insets both overlays 10 units from each edge of their parent, then hides them until
        // engulf level 1 shows them.
        deckListEngulfScreen.GetComponent<RectTransform>().offsetMin = new Vector2(10, 10);
        deckListEngulfScreen.GetComponent<RectTransform>().offsetMax = new Vector2(-10, -10);
        spawnDeckListEngulfScreen.GetComponent<RectTransform>().offsetMin = new Vector2(10, 10);
        spawnDeckListEngulfScreen.GetComponent<RectTransform>().offsetMax = new Vector2(-10, -10);
        deckListEngulfScreen.SetActive(false);
        spawnDeckListEngulfScreen.SetActive(false);
    }

    public override int SelectPatternIndex()
    {
        // Resolved here rather than in SetAbility, and hooked only once: damage to this boss then
        // also calls the lamp ability's AddSwapPattern.
        if (lampLightAbility == null)
        {
            lampLightAbility = _battleSystem.Enemies[1].AbilityBase as LampLIghtAbility;
            _selfEnemy.OnDamaged += lampLightAbility.AddSwapPattern;
        }

        // At fear level 3 the pattern is always 3, skipping the random pick and the history.
        if (fearLevel == 3)
        {
            patternIndex = 3;
            UpdateDescriptionText();
            return patternIndex;
        }

        // Random.Range with ints excludes the upper bound, so this first pick is only 0 or 1;
        // pattern 2 can come only from the reroll below.
        patternIndex = Random.Range(0, 2);

        if (patternPreList.Count == 3)
        {
            // When the two oldest entries match, reroll over 0–2 until the pick is absent from the
            // history; [0,0,1] forces 2 and [1,1,1] allows 0 or 2. Two matching entries leave at
            // most two distinct values, so a free value always exists and the loop ends.
            if (patternPreList[0] == patternPreList[1])
            {
                while (patternPreList.Contains(patternIndex))
                {
                    patternIndex = Random.Range(0, 3);
                }
            }

            // Append, then drop the oldest, so the history stays at exactly three entries.
            patternPreList.Add(patternIndex);
            patternPreList.RemoveAt(0);
        }
        else
        {
            patternPreList.Add(patternIndex);
        }

        UpdateDescriptionText();
        return patternIndex;
    }

    private void AbilityBranch()
    {
        // Pattern 1 does nothing here, and pattern 3 only happens at fear level 3.
        switch (patternIndex)
        {
            case 0:
                _selfEnemy.SpriteController.SetSkillIndex(1);
                Whisper();
                _selfEnemy.EntityAnimator.SetBool(_selfEnemy.SkillAnimBool, true);
                _selfEnemy.SkillDelayCoroutine(0.8f);
                break;

            case 2:
                // Gluttony needs a stack to remove, so with no fear the turn passes without any
                // animation.
                if (fearStack <= 0) return;
                StartCoroutine(Cor_Gluttony());
                break;

            case 1:
                break;

            case 3:
                StartCoroutine(Cor_TheEnd());
                break;
        }
    }

    private void PlayerDeckUseCheck()
    {
        // Deck uses are ignored while the lamp enemy is in front.
        if(lampLightAbility.IsFront) return;
        
        // With 5, uses 1–4 only count up; the fifth resets the counter and adds one fear stack.
        useDeckCount++;
        if (useDeckCount != needDeckForFearStack)
            return;

        useDeckCount = 0;
        fearStack++;
        FearValueChanged();
    }

    private void Whisper()
    {
        AudioController.PlaySound(whisperSnd);
        PlayEffect(whisperPlayerEff, _battleSystem.Player.EffectTrs);
        // After adding whisperFearStack, FearValueChanged may move the engulf level up.
        fearStack += whisperFearStack;
        FearValueChanged();
    }

    /// <summary>
    /// Timeline: charge effect from 0 to 2 s, shake and second pose at 3 s, fear down and power up
    /// by one each at 4 s, release at 5 s; enemyActionTime is held throughout.
    /// </summary>
    private IEnumerator Cor_Gluttony()
    {
        _selfEnemy.enemyActionTime = true;
        _selfEnemy.SpriteController.SetSkillIndex(2);
        _selfEnemy.EntityAnimator.SetBool(_selfEnemy.SkillAnimBool, true);
        _selfEnemy.SkillDelayCoroutine(3);
        gluttonyStartEff.Play();
        AudioController.PlaySound(gluttonyStartSnd);
        yield return new WaitForSeconds(2f);
        gluttonyStartEff.Stop();
        yield return new WaitForSeconds(1f);
        _selfEnemy.CameraShake();

        _selfEnemy.SpriteController.SetSkillIndex(3);
        _selfEnemy.EntityAnimator.SetBool(_selfEnemy.SkillAnimBool, true);
        _selfEnemy.SkillDelayCoroutine(3);
        gluttonyEndEff.Play();
        AudioController.PlaySound(gluttonyEndSnd);
        yield return new WaitForSeconds(1f);
        fearStack -= gluttonyFearStackDown;
        _selfEnemy.AddPower(gluttonyStrangthUp);
        FearValueChanged();
        yield return new WaitForSeconds(1f);
        _selfEnemy.enemyActionTime = false;
    }

    private void Engulf()
    {
        // Rising into a band goes through Cor_EngulfMotion; falling acts at once. Below 5 stacks
        // all engulf effects go off and the fog shrinks to 0; 5–9 either rises to level 1 or steps
        // down from a higher level to fog 0.1.
        if (fearStack < fearStackInterval)
        {
            if (fearLevel != 0)
            {
                // From level 2 or higher the Question debuff is turned off as well as the
                // overlays.
                if (fearLevel > 1)
                {
                    EngulfSecondAbility(false);
                }

                EngulfFirstAbility(false);
                fearLevel = 0;
                DOTween.To(() => fearFogParticleRenderer.minParticleSize,
                    x => fearFogParticleRenderer.minParticleSize = x, 0f, 1f);
                DOTween.To(() => fearFogParticleRenderer.maxParticleSize,
                    x => fearFogParticleRenderer.maxParticleSize = x, 0f, 1f);
                return;
            }
        }
        else if (fearStack < fearStackInterval * 2)
        {
            if (fearLevel < 1)
            {
                fearLevel = 1;
                StartCoroutine(Cor_EngulfMotion());
                return;
            }

            if (fearLevel > 1)
            {
                fearLevel = 1;
                EngulfSecondAbility(false);
                DOTween.To(() => fearFogParticleRenderer.minParticleSize,
                    x => fearFogParticleRenderer.minParticleSize = x, 0.1f, 1f);
                DOTween.To(() => fearFogParticleRenderer.maxParticleSize,
                    x => fearFogParticleRenderer.maxParticleSize = x, 0.1f, 1f);
                return;
            }
        }
        else if (fearStack < fearStackInterval * 3)
        {
            // In the 10–14 band only a rise changes the level; a boss already at level 3 keeps it.
            if (fearLevel < 2)
            {
                fearLevel = 2;
                StartCoroutine(Cor_EngulfMotion());
                return;
            }
        }
        else
        {
            if (fearLevel != 3)
            {
                fearLevel = 3;
                StartCoroutine(Cor_EngulfMotion());
                return;
            }
        }
    }

    /// <summary>
    /// Locks both the boss and the player for 4 s in total; the switch runs 3 s in, using whatever
    /// fearLevel holds at that moment.
    /// </summary>
    private IEnumerator Cor_EngulfMotion()
    {
        _selfEnemy.enemyActionTime = true;
        _battleSystem.Player.enemyActionTime = true;
        yield return new WaitForSeconds(1f);
        _selfEnemy.SpriteController.SetSkillIndex(4);
        _selfEnemy.EntityAnimator.SetBool(_selfEnemy.SkillAnimBool, true);
        _selfEnemy.SkillDelayCoroutine(2);
        engulfStartEff.Play();
        AudioController.PlaySound(engulfStartSnd);
        yield return new WaitForSeconds(2f);
        _selfEnemy.CameraShake();

        _selfEnemy.SpriteController.SetSkillIndex(5);
        _selfEnemy.EntityAnimator.SetBool(_selfEnemy.SkillAnimBool, true);
        _selfEnemy.SkillDelayCoroutine(1);
        engulfEndEff.Play();
        AudioController.PlaySound(engulfEndSnd);
        // Level 1 turns on the overlays at fog 0.1, level 2 adds the Question debuff at fog 0.3,
        // and level 3 only grows the fog to 0.6.
        switch (fearLevel)
        {
            case 1:
                DOTween.To(() => fearFogParticleRenderer.minParticleSize,
                    x => fearFogParticleRenderer.minParticleSize = x, 0.1f, 1f);
                DOTween.To(() => fearFogParticleRenderer.maxParticleSize,
                    x => fearFogParticleRenderer.maxParticleSize = x, 0.1f, 1f);
                EngulfFirstAbility(true);
                break;

            case 2:
                DOTween.To(() => fearFogParticleRenderer.minParticleSize,
                    x => fearFogParticleRenderer.minParticleSize = x, 0.3f, 1f);
                DOTween.To(() => fearFogParticleRenderer.maxParticleSize,
                    x => fearFogParticleRenderer.maxParticleSize = x, 0.3f, 1f);
                EngulfSecondAbility(true);
                break;

            case 3:
                DOTween.To(() => fearFogParticleRenderer.minParticleSize,
                    x => fearFogParticleRenderer.minParticleSize = x, 0.6f, 1f);
                DOTween.To(() => fearFogParticleRenderer.maxParticleSize,
                    x => fearFogParticleRenderer.maxParticleSize = x, 0.6f, 1f);
                // Outside the enemy turn the pattern setup is redone; SelectPatternIndex returns
                // pattern 3 whenever fearLevel is 3.
                if (_battleSystem.TurnState != eTurnState.EnemyTurn)
                    _selfEnemy.EnemyPatternSetup(_battleSystem.Player);
                break;
        }
        yield return new WaitForSeconds(1f);
        _selfEnemy.enemyActionTime = false;
        _battleSystem.Player.enemyActionTime = false;
    }

    /// <summary>
    /// Shows or hides both deck list overlays together.
    /// </summary>
    private void EngulfFirstAbility(bool isActive)
    {
        if (isActive)
        {
            deckListEngulfScreen.SetActive(true);
            spawnDeckListEngulfScreen.SetActive(true);
            return;
        }

        deckListEngulfScreen.SetActive(false);
        spawnDeckListEngulfScreen.SetActive(false);
    }

    private void EngulfSecondAbility(bool isActive)
    {
        if (isActive)
        {
            // Marks every scroll already spawned with the Question debuff at turn 0, then
            // subscribes so new scrolls get it too.
            foreach (var item in _battleSystem.ScrollSpawner.SpawnedList)
            {
                item.CurrentItem.SetDebuff(ScrollDebuff.Question);
                item.CurrentItem.SetDebuffTurn(ScrollDebuff.Question, 0);
            }

            // OnScrollSpawned is static, so the handler stays registered until the removal below
            // or QuestionDebuff itself unhooks it.
            ScrollSpawner.OnScrollSpawned += QuestionDebuff;
        }
        else
        {
            foreach (var item in _battleSystem.ScrollSpawner.SpawnedList)
            {
                item.CurrentItem.OffDebuff(ScrollDebuff.Question);
            }

            ScrollSpawner.OnScrollSpawned -= QuestionDebuff;
        }
    }

    /// <summary>
    /// Called for each spawned scroll while subscribed; an initial spawn or a level below 2 unhooks
    /// the handler instead of marking the scroll.
    /// </summary>
    private void QuestionDebuff(bool isInitial)
    {
        if (isInitial || fearLevel < 2)
        {
            ScrollSpawner.OnScrollSpawned -= QuestionDebuff;
            return;
        }

        _battleSystem.ScrollSpawner.LastSpawnedItem.SetDebuff(ScrollDebuff.Question);
        _battleSystem.ScrollSpawner.LastSpawnedItem.SetDebuffTurn(ScrollDebuff.Question, 0);
    }

    /// <summary>
    /// Timeline: raised sorting at 0 s, charge at 2 s, shake and finish pose at 4 s, finish sound
    /// at 5.5 s, and the hit at 6 s, which passes the base theEndDamage to Attack.
    /// </summary>
    private IEnumerator Cor_TheEnd()
    {
        _selfEnemy.enemyActionTime = true;
        // Draws the boss on the DeckProjectile sorting layer at order 50, restored just before the
        // hit.
        _selfEnemy.SpriteController.SetSorting("DeckProjectile", 50);
        yield return new WaitForSeconds(2f);
        _selfEnemy.SpriteController.SetSkillIndex(6);
        _selfEnemy.EntityAnimator.SetBool(_selfEnemy.SkillAnimBool, true);
        _selfEnemy.SkillDelayCoroutine(2);
        theEndStartEff.Play();
        AudioController.PlaySound(theEndStartSnd);
        yield return new WaitForSeconds(2f);
        Camera.main.DOShakePosition(1.5f, 0.1f, 10, 90f, false, ShakeRandomnessMode.Harmonic);
        _selfEnemy.SpriteController.SetSkillIndex(7);
        _selfEnemy.EntityAnimator.SetBool(_selfEnemy.SkillAnimBool, true);
        _selfEnemy.SkillDelayCoroutine(2);
        theEndStartEff.Stop();
        theEndFinishEff.Play();
        yield return new WaitForSeconds(1.5f);
        AudioController.PlaySound(theEndFinishSnd);
        yield return new WaitForSeconds(0.5f);
        _selfEnemy.SpriteController.RestoreOriginalSorting();
        _selfEnemy.Attack(_battleSystem.Player, theEndDamage);
        // Clearing fear drops Engulf to the lowest band, which turns off every engulf effect and
        // shrinks the fog, so the cycle starts over.
        fearStack = 0;
        FearValueChanged();
        _selfEnemy.enemyActionTime = false;
    }

    /// <summary>
    /// Text is refreshed first, then Engulf compares the new fearStack with the bands.
    /// </summary>
    public void FearValueChanged()
    {
        UpdateFear();
        Engulf();
    }

    /// <summary>
    /// Puts the boss into Fainting with idle sprite 1 and waits for the status change that clears
    /// it.
    /// </summary>
    public void FaintingForHope()
    {
        _selfEnemy.SpriteController.SetIdleIndex(1);
        _selfEnemy.StatusMgr.AddBuff(_selfEnemy.StatusMgr.GetDebuffBaseForType(eDebuffType.Fainting), 1);
        isFainting = true;
        _selfEnemy.OnStatusChanged += FaintingRemove;
    }

    private void FaintingRemove()
    {
        // Runs on every status change but acts only once the Fainting debuff is gone, then unhooks
        // itself.
        if (!isFainting || _selfEnemy.StatusMgr.HasDebuffType(eDebuffType.Fainting)) return;
        _selfEnemy.SpriteController.SetIdleIndex(0);
        isFainting = false;
        _selfEnemy.OnStatusChanged -= FaintingRemove;
    }

    /// <summary>
    /// Only The End shows a computed value: if modifiers turn the base 50 into 60, the item shows
    /// 60 against 50 and the description formats 60.
    /// </summary>
    public override void AbilityComputeState(UIEntityBuffItem item)
    {
        if (patternIndex != 3) return;
        tempTheEndDamage = _selfEnemy.EnemyComputeDamage(theEndDamage);
        // Runs after tempTheEndDamage is set, so UpdateTheEnd formats the computed damage.
        UpdateDescriptionText();
        item.SetValueText(tempTheEndDamage, theEndDamage);
        item.SetDescInfo(_descInfo);
    }

    private void UpdateFear()
    {
        var title = LocalizationManager.GetTranslation("PatternNameDesc/Keyword_Fear");
        var description = LocalizationManager.GetTranslation("PatternInfoDesc/Action_Fear");
        // Placeholders get the deck uses per stack, 1, and the three band thresholds, which are 5,
        // 10 and 15 with the defaults.
        description = string.Format(description, needDeckForFearStack, 1, fearStackInterval, fearStackInterval * 2,
            fearStackInterval * 3);
        fearDescInfo = new DescInfo
        {
            Title = title,
            Description = description,
            Type = eAbilityType.Fear
        };

        // Skipped during SetAbility, before the fear buff item exists.
        if (fearBuffItem == null) return;

        // Looks the item up by icon, updates its text and fearStack value, and stores it back in
        // fearBuffItem.
        var index = _battleSystem.Player.BuffAbilityList.FindIndex(x => x.BuffIcon == fearIcon);
        _battleSystem.Player.BuffAbilityList[index].SetDescInfo(fearDescInfo);
        _battleSystem.Player.BuffAbilityList[index].SetBuffValueText(fearStack);
        fearBuffItem = _battleSystem.Player.BuffAbilityList[index];
    }

    private void UpdateWhisper()
    {
        var title = LocalizationManager.GetTranslation("PatternNameDesc/Keyword_Whisper");
        var description = LocalizationManager.GetTranslation("PatternInfoDesc/Action_Whisper");
        description = string.Format(description, whisperFearStack);
        whisperDescInfo = new DescInfo
        {
            Title = title,
            Description = description,
            Type = eAbilityType.Whisper
        };
        // Each pattern updater makes its own info and icon the current _descInfo and _Icon.
        _descInfo = whisperDescInfo;
        _Icon = whisperIcon;
    }

    private void UpdateGluttony()
    {
        var title = LocalizationManager.GetTranslation("PatternNameDesc/Keyword_Gluttony");
        var description = LocalizationManager.GetTranslation("PatternInfoDesc/Action_Gluttony");
        description = string.Format(description, gluttonyFearStackDown, gluttonyStrangthUp);
        gluttonyDescInfo = new DescInfo
        {
            Title = title,
            Description = description,
            Type = eAbilityType.Gluttony
        };
        _descInfo = gluttonyDescInfo;
        _Icon = gluttonyIcon;
    }

    private void UpdateEngulf()
    {
        var title = LocalizationManager.GetTranslation("PatternNameDesc/Keyword_Engulf");
        var description = LocalizationManager.GetTranslation("PatternInfoDesc/Action_Engulf");
        // Only the band thresholds feed this text; with an interval of 5 they are 5, 10 and 15.
        description = string.Format(description, fearStackInterval, fearStackInterval * 2, fearStackInterval * 3);
        engulfDescInfo = new DescInfo
        {
            Title = title,
            Description = description,
            Type = eAbilityType.Engulf
        };
        // As in UpdateFear, skipped until SetAbility has created the enemy's engulf item.
        if (engulfBuffItem == null) return;
        var index = _selfEnemy.BuffAbilityList.FindIndex(x => x.BuffIcon == engulfIcon);
        _selfEnemy.BuffAbilityList[index].SetDescInfo(engulfDescInfo);
        engulfBuffItem = _selfEnemy.BuffAbilityList[index];
    }

    private void UpdateTheEnd()
    {
        var title = LocalizationManager.GetTranslation("PatternNameDesc/Keyword_TheEnd");
        var description = LocalizationManager.GetTranslation("PatternInfoDesc/Action_TheEnd");
        // Formats the computed damage, which is 0 until AbilityComputeState has run.
        description = string.Format(description, tempTheEndDamage);
        theEndDescInfo = new DescInfo
        {
            Title = title,
            Description = description,
            Type = eAbilityType.TheEnd
        };
        _descInfo = theEndDescInfo;
        _Icon = theEndIcon;
    }

    protected override void UpdateDescriptionText()
    {
        // Pattern 1 has no updater, so _descInfo keeps whatever the last updater set; fear and
        // engulf text are refreshed on every call.
        switch (patternIndex)
        {
            case 0:
                UpdateWhisper();
                break;

            case 2:
                UpdateGluttony();
                break;

            case 3:
                UpdateTheEnd();
                break;
        }

        UpdateFear();
        UpdateEngulf();
    }
}
