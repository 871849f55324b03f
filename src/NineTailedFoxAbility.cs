/*
 * Runs a boss with four patterns: 0 reverses the player's controls, 1 spawns obstruction scrolls,
 * 2 marks existing scrolls with a Seduction debuff, and 3 destroys those marked scrolls and
 * attacks once for each one destroyed. SelectPatternIndex picks the pattern, changes form for
 * pattern 2 and refreshes the descriptions, and AbilityBranch, hooked to the enemy's ability
 * handler, plays the chosen pattern. Each player deck use adds a fox bead stack. At 100 stacks a
 * transformation plays and isPerfectFoxBead switches every count property to its rage value.
 * seductionScrollCount is shared between seduction, which raises it, dissolving scrolls, which
 * lower it, and selection, which forces pattern 3 once it reaches 2.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Core;
using Lean.Pool;
using UnityEngine;

public class NineTailedFoxAbility : EnemyAbilityBase
{
    #region 정적 변수
    /// <summary>
    /// Scroll definition that fox fire spawns onto the field, one copy per count.
    /// </summary>
    [SerializeField] SpawnableSO foxFireObstructionSO;

    [Header("미혹")]
    [SerializeField] BuffIcon delusionIcon;
    [SerializeField] ParticleSystem delusionEff;
    [SerializeField] GameObject delusionPlayerEff;
    [SerializeField] AudioClip delusionSnd;

    [Header("변신")]
    [SerializeField] ParticleSystem[] changeEff;
    [SerializeField] AudioClip[] changeSnd;

    [Header("여우불")]
    [SerializeField] BuffIcon foxFireIcon;
    [SerializeField] ParticleSystem foxFireEff;
    [SerializeField] AudioClip[] foxFireSnd;

    [Header("유혹")]
    [SerializeField] BuffIcon seductionIcon;
    [SerializeField] ParticleSystem seductionEff;
    [SerializeField] AudioClip[] seductionSnd;
    [SerializeField] GameObject seductionDestroyEff;

    [Header("정기 흡수")]
    [SerializeField] BuffIcon spiritAbsorptionIcon;
    [SerializeField] ParticleSystem spiritAbsorptionEff;
    [SerializeField] AudioClip spiritAbsorptionSnd;

    [Header("폭주")]
    [SerializeField] ParticleSystem[] rageEff;
    [SerializeField] ParticleSystem[] rageDoneEff;
    [SerializeField] AudioClip[] rageSnd;
    [SerializeField] BuffIcon foxBeadIcon;
    [SerializeField] BuffIcon perfectFoxBeadIcon;
    /// <summary>
    /// These are built from localized text by the Update methods. SetAbility creates the fox bead
    /// item before its DescInfo exists, and UpdateFoxBead then writes the description into that
    /// item.
    /// </summary>
    private DescInfo delusionDescInfo;
    private DescInfo foxFireDescInfo;
    private DescInfo seductionDescInfo;
    private DescInfo spiritAbsorptionDescInfo;
    private DescInfo foxBeadDescInfo;
    private DescInfo perfectFoxBeadDescInfo;
    #endregion

    #region 가변 변수
    private int foxFireCount = 2;
    private int rageFoxFireCount = 3;
    /// <summary>
    /// Normally 2 and 3 once the perfect bead is reached. The same value is formatted into the fox
    /// fire description, so the shown number follows the state.
    /// </summary>
    public int FoxFireCount => isPerfectFoxBead ? rageFoxFireCount : foxFireCount;

    private int seductionCount = 2;
    private int rageSeductionCount = 3;
    public int SeductionCount => isPerfectFoxBead ? rageSeductionCount : seductionCount;

    private int spiritAbsorptionDamage = 7;
    private int rageSpiritAbsorptionDamage = 10;
    /// <summary>
    /// This is raw damage. AddAttackPattern passes it through the abyss level scaling before
    /// queuing each attack.
    /// </summary>
    public int SpiritAbsorptionDamage => isPerfectFoxBead ? rageSpiritAbsorptionDamage : spiritAbsorptionDamage;

    /// <summary>
    /// Added to the enemy's power once, at the end of the perfect bead transformation.
    /// </summary>
    private int ragePower = 5;
    /// <summary>
    /// Deck uses needed for the transformation. FoxBead clamps the stack here, so the displayed
    /// value never goes above 100.
    /// </summary>
    private int maxFoxBeadStack = 100;
    private float foxFireSpeed = 1f;
    private float seductionPower = 1f;
    #endregion

    #region 기타 변수
    /// <summary>
    /// Grows by one per player deck use and stops changing once isPerfectFoxBead is set.
    /// </summary>
    private int foxBeadStack;
    private bool isPerfectFoxBead = false;
    /// <summary>
    /// Counts seduced scrolls still on the field. Each seduced scroll's dissolve callback
    /// decrements it.
    /// </summary>
    private int seductionScrollCount;

    private bool isFirstTurn = true;
    /// <summary>
    /// Set only by SelectPatternIndex. AbilityBranch, the Update methods and Cor_PerfectFoxBead all
    /// read it to pick the matching behaviour or sprite set.
    /// </summary>
    private int patternIndex;

    private UIEntityBuffItem delusionDebuffItem;
    private UIEntityBuffItem foxBeadBuffItem;
    private UIEntityBuffItem perfectFoxBeadBuffItem;

    /// <summary>
    /// Rebuilt on every spirit absorption and holds one attack for each destroyed scroll.
    /// </summary>
    private List<Pattern> setPatternList = new List<Pattern>();
    /// <summary>
    /// Holds the last one or two random picks (values 1 or 2) and drives the rule against repeating
    /// a pattern three times.
    /// </summary>
    private List<int> patternPreList = new List<int>();
    #endregion

    public override void SetAbility()
    {
        _isSelectPattern = true;

        _selfEnemy.OnAbilityHandler += AbilityBranch;
        // Each deck use by the player feeds the fox bead stack.
        _battleSystem.Player.OnUseDeck += FoxBead;

        // The item starts at stack 0. The UpdateFoxBead call below fills in its text and value.
        foxBeadBuffItem = Singleton<EnemyActionManager>.instance.ShowAbilityItem(_selfEnemy.BuffParent, 0, foxBeadDescInfo, foxBeadIcon, true);
        _selfEnemy.BuffAbilityList.Add(foxBeadBuffItem);

        UpdateFoxBead();
        // The perfect bead item does not exist yet, so this only prepares perfectFoxBeadDescInfo
        // for Cor_PerfectFoxBead to use later.
        UpdatePerfectFoxBead();
    }

    public override int SelectPatternIndex()
    {
        if (isFirstTurn)
        {
            // 첫 행동: 무조건 패턴 1
            patternIndex = 0;
            isFirstTurn = false;
        }
        else if (seductionScrollCount >= 2)
        {
            // 유혹 대상이 2개 이상: 패턴 4
            patternIndex = 3;
        }
        else
        {
            // 그 외: 패턴 2/3 난수선정
            // 패턴 반복 방지(기록된 패턴 2개일 경우 한정)
            patternIndex = Random.Range(1, 3);
            // Random.Range with ints excludes its upper bound, so each pick is 1 or 2. If the last
            // two records match, for example [1, 1], the loop rerolls until it gets 2 and the list
            // becomes [1, 2]. Mixed records such as [1, 2] allow either value.
            if (patternPreList.Count == 2)
            {
                if (patternPreList[0] == patternPreList[1])
                {
                    while (patternPreList.Contains(patternIndex))
                    {
                        patternIndex = Random.Range(1, 3);
                    }
                }

                patternPreList.Add(patternIndex);
                patternPreList.RemoveAt(0);
            }
            else
            {
                // Used only for the first one or two random turns, until the list holds two
                // entries. From then on it slides.
                patternPreList.Add(patternIndex);
            }
        }

        // The form changes at selection time, so the idle sprite, hit effect and sound already
        // match while the pattern is shown. Cor_ReturnFoxForm reverts them one second into the
        // seduction.
        if (patternIndex == 2)
        {
            if (isPerfectFoxBead)
            {
                PlayFormEff(0);

                _selfEnemy.SpriteController.SetIdleIndex(7);
                _selfEnemy.attackSpriteIndex = 5;
            }
            else
            {
                PlayFormEff(0);

                _selfEnemy.SpriteController.SetIdleIndex(1);
                _selfEnemy.attackSpriteIndex = 1;
            }

            _selfEnemy.SpriteController.IdleSprite();
            _selfEnemy.SetHitEffect(1);
            _selfEnemy.SetHitSound(1);
            _selfEnemy.UpdatePatternHight();
        }

        // Runs after patternIndex is set, so _Icon and _descInfo describe the pattern that was
        // just chosen.
        UpdateDescriptionText();

        return patternIndex;
    }

    private void AbilityBranch()
    {
        switch (patternIndex)
        {
            case 0:
            case 1:
            case 3:
                // Perfect bead forms use skill sprites 6 and 7 in place of 2 and 3. Pattern 2 gets
                // its own sprite because the enemy is in its alternate form.
                _selfEnemy.SpriteController.SetSkillIndex(isPerfectFoxBead ? 6 : 2);
                break;
            case 2:
                _selfEnemy.SpriteController.SetSkillIndex(isPerfectFoxBead ? 7 : 3);
                break;
        }

        _selfEnemy.EntityAnimator.SetBool(_selfEnemy.SkillAnimBool, true);

        switch (patternIndex)
        {
            case 0:
                // Each pattern passes its own delay length. Spirit absorption runs as a coroutine
                // because it waits on effects and attacks.
                _selfEnemy.SkillDelayCoroutine(0.5f);
                Delusion();
                break;
            case 1:
                _selfEnemy.SkillDelayCoroutine(2f);
                FoxFire();
                break;
            case 2:
                _selfEnemy.SkillDelayCoroutine(1f);
                Seduction();
                break;
            case 3:
                _selfEnemy.SkillDelayCoroutine(1f);
                StartCoroutine(Cor_SpiritAbsorption());
                break;
        }
    }

    private void Delusion()
    {
        delusionEff.Play();
        PlayEffect(delusionPlayerEff, _battleSystem.Player.EffectTrs);

        AudioController.PlaySound(delusionSnd);

        // The reference is kept so UpdateDelusion can find this item in the player's list and
        // refresh its text.
        delusionDebuffItem = Singleton<EnemyActionManager>.instance.ShowAbilityItem(_battleSystem.Player.BuffParent, 0, delusionDescInfo, delusionIcon, false);
        _battleSystem.Player.BuffAbilityList.Add(delusionDebuffItem);

        _battleSystem.Player.SetBackwardControll(true);
    }

    private void FoxFire()
    {
        foxFireEff.Play();

        AudioController.PlaySound(foxFireSnd[isPerfectFoxBead ? 1 : 0]);

        // i takes the count once at loop start, so the number of spawns is fixed even if the bead
        // state changes during the loop.
        for (int i = FoxFireCount, ii = 0; ii < i; ii++)
        {
            SpawnObjectInfo spawnInfo = new SpawnObjectInfo(new DeckData(foxFireObstructionSO), 0);
            ScrollSpawner.instance.Spawn(spawnInfo, null);
        }
    }

    private void Seduction()
    {
        // Started before the early returns, so the form reverts even when there are no scrolls to
        // seduce.
        StartCoroutine(Cor_ReturnFoxForm());
        seductionEff.Play();

        AudioController.PlaySound(seductionSnd[isPerfectFoxBead ? 1 : 0]);

        // 필드 내 스크롤이 없으면 패스
        if (_battleSystem.ScrollSpawner.SpawnedList.Count == 0)
        {
            return;
        }

        List<SpawnableItem> selectTargetList = new List<SpawnableItem>();
        // 유혹을 걸 수 있는 대상 선출
        foreach (SpawnObjectInfo item in _battleSystem.ScrollSpawner.SpawnedList)
        {
            // Only scrolls with no debuff at all qualify, so a scroll that is already seduced, or
            // carries any other debuff, is never picked again.
            if (item.CurrentItem.debuffTurn.Count == 0)
            {
                selectTargetList.Add(item.CurrentItem);
            }
        }

        // 유혹 수행 가능 스크롤 개수 확인
        int count = SeductionCount;
        // 1. 현재 필드에 대상 스크롤 자체가 존재하지 않음
        if (selectTargetList.Count == 0)
        {
            return;
        }

        // 2. 대상 스크롤이 유혹가능한 개수보다 적음
        if (selectTargetList.Count < count)
        {
            // For example, a rage seduction count of 3 with 2 eligible scrolls seduces both.
            count = selectTargetList.Count;
        }

        // 유혹 건 스크롤 추가하기
        for (int i = 0; i < count; i++)
        {
            SpawnableItem roiItem = selectTargetList[Random.Range(0, selectTargetList.Count)];

            roiItem.SetDebuff(ScrollDebuff.Seduction);
            roiItem.SetDebuffTurn(ScrollDebuff.Seduction, 0);

            // Removing the picked scroll means no scroll is drawn twice in one seduction.
            selectTargetList.Remove(roiItem);

            seductionScrollCount++;
            // This pairing keeps seductionScrollCount equal to the seduced scrolls still present,
            // which SelectPatternIndex uses to force pattern 3.
            roiItem.OnDissolved += () => seductionScrollCount--;
        }
    }

    private IEnumerator Cor_SpiritAbsorption()
    {
        // 필드 내 스크롤이 없으면 패스
        if (_battleSystem.ScrollSpawner.SpawnedList.Count == 0)
        {
            // With an empty field this returns before taking enemyActionTime and before queuing
            // any attacks.
            yield break;
        }

        // 적 행동시간 점유
        _selfEnemy.enemyActionTime = true;

        List<SpawnObjectInfo> scrollList = new List<SpawnObjectInfo>();
        List<DeckData> triggerOnRemovalScrollList = new List<DeckData>();

        //기존 파괴 로직
        foreach (SpawnObjectInfo item in _battleSystem.ScrollSpawner.SpawnedList)
        {
            //이미 유혹 디버프가 걸린 스크롤인 경우에만 파괴
            if (item.CurrentItem.debuffTurn.Count != 0 && item.CurrentItem.debuffTurn.ContainsKey(ScrollDebuff.Seduction))
            {
                // A scroll qualifies only if its debuff map has a Seduction entry. Its destroy
                // effect plays here, and the dissolve happens in the next loop.
                scrollList.Add(item);

                //유혹효과 파괴
                PlayEffect(seductionDestroyEff, item.CurrentItem.transform);
            }
        }

        foreach (SpawnObjectInfo item in scrollList)
        {
            // 봉쇄 예외처리 제거
            item.CurrentItem.SetSelfDestroy(true);

            // 스크롤 강제 디졸브
            item.CurrentItem.DissolveAnim();

            //제거시 발동 스크롤일 경우, 대상 추가
            if (item.DeckData.SO is ScrollSO scrollSO && scrollSO.TriggerOnRemoval)
            {
                // Stored as DeckData, so their removal effects can run after the scrolls are gone.
                triggerOnRemovalScrollList.Add(item.DeckData);
            }
        }

        //정기 흡수 연출
        spiritAbsorptionEff.Play();
        AudioController.PlaySound(spiritAbsorptionSnd);

        //다음 프레임 대기 (스택 실패 방지 대책)
        yield return null;

        //제거시 발동 스크롤 효과 실행
        if (triggerOnRemovalScrollList != null && triggerOnRemovalScrollList.Count > 0)
        {
            // Yielding on the processing routine holds the attacks until every removal effect has
            // finished.
            yield return _battleSystem.Player.DeckEffectManager.ProcessRemovedScrolls(_battleSystem.Player, triggerOnRemovalScrollList, true);
        }

        //공백 스크롤 또는 FieldMode처리
        _battleSystem.Player.DeckEffectManager.ScrollSpawner.NotifyDeckStateChanged();

        yield return new WaitForSeconds(0.5f);

        //파괴된 스크롤 갯수만큼 패턴 추가
        AddAttackPattern(scrollList.Count);

        yield return new WaitForSeconds(0.5f);
        // Started as a separate coroutine. That coroutine clears enemyActionTime once the attacks
        // end or are stopped.
        StartCoroutine(EnemyAttackPlay());
    }

    private void AddAttackPattern(int count)
    {
        // Cleared first, so attacks from an earlier absorption never replay. A count of 0 leaves
        // the list empty and no attacks are made.
        setPatternList.Clear();

        for (int i = 0; i < count; i++)
        {
            Pattern pattern = new Pattern();
            pattern.patternName = EnemyPattern.Attack;
            pattern.value = SingletonPass<GameDataManager>.instance.AbyssLevelManager.BossEnemyAttack(SpiritAbsorptionDamage);

            setPatternList.Add(pattern);
            // Each attack also gets a pattern icon with its computed damage. EnemyAttackPlay hides
            // the first remaining icon as each attack lands.
            _selfEnemy.ActionIconList.Add(Singleton<EnemyActionManager>.instance.
                ShowAttackItem(_selfEnemy.PatternParent, _selfEnemy.EnemyComputeDamage(pattern.value)));
        }
    }

    private IEnumerator EnemyAttackPlay()
    {
        //적이 이미 사망한 경우 공격 수행 중단
        if (_selfEnemy.IsDead)
        {
            // If the enemy died during absorption, no attack is made and only the action flag is
            // released.
            _selfEnemy.enemyActionTime = false;
        }
        else
        {
            foreach (var pt in setPatternList)
            {
                if (_selfEnemy.HitEffectPrefab != null)
                {
                    // The hit effect spawns at the player's effect point and returns to the pool
                    // after one second.
                    LeanPool.Despawn(LeanPool.Spawn(_selfEnemy.HitEffectPrefab, _battleSystem.Player.EffectTrs.position, _selfEnemy.HitEffectPrefab.transform.rotation), 1);
                    AudioController.PlaySound(_selfEnemy.HitSound, volumePercentage: 0.6f);
                }

                _selfEnemy.SpriteController.SetSkillIndex(0);

                _selfEnemy.Attack(_battleSystem.Player, pt.value);

                _selfEnemy.PatternParent.GetChild(0).GetComponent<UIEntityBuffItem>().HidePatternItem();

                _selfEnemy.EffectExecuted();

                // Waits for the attack's outcome to be set. A true value breaks out, so no further
                // queued attacks are made.
                yield return new WaitUntil(() => _selfEnemy.HasStopAction.HasValue);

                if (_selfEnemy.HasStopAction == true)
                {
                    break;
                }

                yield return new WaitForSeconds(0.5f);
            }

            _selfEnemy.enemyActionTime = false;
        }
    }

    private IEnumerator Cor_ReturnFoxForm()
    {
        // Plays the return effect, restores the normal or perfect bead idle sprite with the
        // matching attack sprite, and resets the hit effect and sound to index 0.
        yield return new WaitForSeconds(1);

        if (isPerfectFoxBead)
        {
            PlayFormEff(1);

            _selfEnemy.SpriteController.SetIdleIndex(4);
            _selfEnemy.attackSpriteIndex = 4;
        }
        else
        {
            PlayFormEff(1);

            _selfEnemy.SpriteController.SetIdleIndex(0);
            _selfEnemy.attackSpriteIndex = 0;
        }

        _selfEnemy.SpriteController.IdleSprite();
        _selfEnemy.SetHitEffect(0);
        _selfEnemy.SetHitSound(0);
        _selfEnemy.UpdatePatternHight();
    }

    private void FoxBead()
    {
        // Once the perfect bead is reached, deck uses no longer change the stack.
        if (isPerfectFoxBead) return;

        foxBeadStack++;

        if (foxBeadStack > maxFoxBeadStack)
        {
            foxBeadStack = maxFoxBeadStack;
        }

        UpdateFoxBead();

        // Reaching 100 starts the transformation. isPerfectFoxBead is only set when that coroutine
        // finishes.
        if (foxBeadStack >= maxFoxBeadStack)
        {
            StartCoroutine(Cor_PerfectFoxBead());
        }
    }

    private IEnumerator Cor_PerfectFoxBead()
    {
        _battleSystem.Player.enemyActionTime = true;

        // Sprite indices depend on the current form: from pattern 2's form the transformation uses
        // 5, 6 and 7, otherwise 2, 3 and 4. Effect and sound slot 1 serve the pattern 2 form, and
        // slot 0 serves the normal form.
        int normalIndex = patternIndex == 2 ? 5 : 2;
        int rageIndex = patternIndex == 2 ? 6 : 3;
        int resultIndex = patternIndex == 2 ? 7 : 4;

        yield return null;

        _selfEnemy.SpriteController.SetIdleIndex(normalIndex);

        // Waits until animator layer 0 is in the Enemy_Idle state before the shake and rage
        // effects start.
        yield return new WaitUntil(() => _selfEnemy.EntityAnimator.GetCurrentAnimatorStateInfo(0).IsName("Enemy_Idle"));
        Camera.main.DOShakePosition(3.2f, 0.1f, 10, 90, false, ShakeRandomnessMode.Harmonic);

        rageEff[normalIndex == 2 ? 0 : 1].Play();
        AudioController.PlaySound(rageSnd[normalIndex == 2 ? 0 : 1]);

        int count = 0;
        int index = 0;
        float sec = 0.6f;

        // 14 steps: steps 0 to 8 show the normal sprite and steps 9 to 13 the rage sprite. The
        // wait starts at 0.6 s and shrinks by 0.8 each step (0.6, 0.48, 0.384 and so on), about
        // 2.87 s in total, inside the 3.2 s camera shake.
        while (count < 14)
        {
            if (count <= 8)
            {
                index = normalIndex;
            }
            else
            {
                index = rageIndex;
            }

            _selfEnemy.SpriteController.SetIdleIndex(index);
            _selfEnemy.SpriteController.IdleSprite();

            yield return new WaitForSeconds(sec);

            count++;
            sec *= 0.8f;
        }

        rageEff[normalIndex == 2 ? 0 : 1].Stop();
        rageDoneEff[normalIndex == 2 ? 0 : 1].Play();

        _selfEnemy.SpriteController.SetIdleIndex(resultIndex);

        // Attack sprite 5 matches the perfect form of pattern 2, and 4 matches the perfect normal
        // form, the same values SelectPatternIndex and Cor_ReturnFoxForm use.
        _selfEnemy.attackSpriteIndex = patternIndex == 2 ? 5 : 4;
        yield return new WaitForSeconds(1);

        // The stack item is removed from the list and hidden, then replaced by the perfect bead
        // item built from the DescInfo prepared earlier.
        _selfEnemy.BuffAbilityList.Remove(foxBeadBuffItem);
        foxBeadBuffItem.gameObject.SetActive(false);
        foxBeadBuffItem = null;

        perfectFoxBeadBuffItem = Singleton<EnemyActionManager>.instance.ShowAbilityItem(_selfEnemy.BuffParent, 0, perfectFoxBeadDescInfo, perfectFoxBeadIcon);
        _selfEnemy.BuffAbilityList.Add(perfectFoxBeadBuffItem);

        _selfEnemy.AddPower(ragePower);
        // Set only after all visuals. From here the count properties return rage values and
        // FoxBead returns early.
        isPerfectFoxBead = true;

        _battleSystem.Player.enemyActionTime = false;
        _battleSystem.ScrollSpawner.OnDeckStateChangedHandler -= FoxBead;
    }

    private void UpdateDelusion()
    {
        string title = I2.Loc.LocalizationManager.GetTranslation("PatternNameDesc/Keyword_Delusion");
        string desc = I2.Loc.LocalizationManager.GetTranslation("PatternInfoDesc/Action_Delusion");

        delusionDescInfo = new DescInfo()
        {
            Title = title,
            Description = desc,
            Type = eAbilityType.Delusion,
        };

        // The debuff item only exists after delusion has been used, and its text is refreshed
        // every time descriptions are rebuilt.
        if (delusionDebuffItem != null)
        {
            int index = _battleSystem.Player.BuffAbilityList.IndexOf(delusionDebuffItem);
            _battleSystem.Player.BuffAbilityList[index].SetDescInfo(delusionDescInfo);
        }

        // Only pattern 0 takes its icon and description from here. The later switch in
        // UpdateDescriptionText overwrites them for the other patterns.
        if (patternIndex == 0)
        {
            _Icon = delusionIcon;
            _descInfo = delusionDescInfo;
        }
    }

    private void UpdateFoxFire()
    {
        string title = I2.Loc.LocalizationManager.GetTranslation("PatternNameDesc/Keyword_FoxFire");
        string desc = I2.Loc.LocalizationManager.GetTranslation("PatternInfoDesc/Action_FoxFire");
        // The current count fills placeholder 0 of the translated text, so the description shows 2
        // or 3 to match the bead state.
        desc = string.Format(desc, FoxFireCount);

        foxFireDescInfo = new DescInfo()
        {
            Title = title,
            Description = desc,
            Type = eAbilityType.FoxFire,
        };

        // Overwrites the shared icon and description. UpdateDescriptionText calls this only when
        // pattern 1 is selected.
        _Icon = foxFireIcon;
        _descInfo = foxFireDescInfo;
    }

    private void UpdateSeduction()
    {
        string title = I2.Loc.LocalizationManager.GetTranslation("PatternNameDesc/Keyword_Seduction");
        string desc = I2.Loc.LocalizationManager.GetTranslation("PatternInfoDesc/Action_Seduction");
        // Fills the translated text with the current seduction count, 2 normally or 3 after the
        // perfect bead.
        desc = string.Format(desc, SeductionCount);

        seductionDescInfo = new DescInfo()
        {
            Title = title,
            Description = desc,
            Type = eAbilityType.Seduction,
        };

        _Icon = seductionIcon;
        _descInfo = seductionDescInfo;
    }

    private void UpdateSpiritAbsorption()
    {
        string title = I2.Loc.LocalizationManager.GetTranslation("PatternNameDesc/Keyword_SpiritAbsorption");
        string desc = I2.Loc.LocalizationManager.GetTranslation("PatternInfoDesc/Action_SpiritAbsorption");
        // Shows the raw per-attack damage, 7 or 10, before level scaling.
        desc = string.Format(desc, SpiritAbsorptionDamage);

        spiritAbsorptionDescInfo = new DescInfo()
        {
            Title = title,
            Description = desc,
            Type = eAbilityType.SpiritAbsorption,
        };

        _Icon = spiritAbsorptionIcon;
        _descInfo = spiritAbsorptionDescInfo;
    }

    private void UpdateFoxBead()
    {
        string title = I2.Loc.LocalizationManager.GetTranslation("PatternNameDesc/Keyword_FoxBead");
        string desc = I2.Loc.LocalizationManager.GetTranslation("PatternInfoDesc/Action_FoxBead");

        foxBeadDescInfo = new DescInfo()
        {
            Title = title,
            Description = desc,
            Type = eAbilityType.FoxBead,
        };

        // Before the transformation, this refreshes both the description and the displayed stack
        // value of the existing item.
        if (foxBeadBuffItem != null)
        {
            int index = _selfEnemy.BuffAbilityList.IndexOf(foxBeadBuffItem);
            _selfEnemy.BuffAbilityList[index].SetDescInfo(foxBeadDescInfo);
            _selfEnemy.BuffAbilityList[index].SetBuffValueText(foxBeadStack);

            foxBeadBuffItem = _selfEnemy.BuffAbilityList[index];
        }
    }

    private void UpdatePerfectFoxBead()
    {
        string title = I2.Loc.LocalizationManager.GetTranslation("PatternNameDesc/Keyword_PerfectFoxBead");
        string desc = I2.Loc.LocalizationManager.GetTranslation("PatternInfoDesc/Action_PerfectFoxBead");

        perfectFoxBeadDescInfo = new DescInfo()
        {
            Title = title,
            Description = desc,
            Type = eAbilityType.PerfectFoxBead
        };

        if (perfectFoxBeadBuffItem != null)
        {
            int index = _selfEnemy.BuffAbilityList.IndexOf(perfectFoxBeadBuffItem);
            _selfEnemy.BuffAbilityList[index].SetDescInfo(perfectFoxBeadDescInfo);

            perfectFoxBeadBuffItem = _selfEnemy.BuffAbilityList[index];
        }
    }

    /// <summary>
    /// Index 0 is the change into pattern 2's form and index 1 is the return. The effect and sound
    /// arrays are read with the same index.
    /// </summary>
    private void PlayFormEff(int index)
    {
        changeEff[index].Play();
        AudioController.PlaySound(changeSnd[index]);
    }

    protected override void UpdateDescriptionText()
    {
        // Delusion is always rebuilt so the player's debuff item stays current. The switch then
        // overwrites the icon and description for patterns 1 to 3.
        UpdateDelusion();

        switch (patternIndex)
        {
            case 1:
                UpdateFoxFire();
                break;
            case 2:
                UpdateSeduction();
                break;
            case 3:
                UpdateSpiritAbsorption();
                break;
        }

        // Only the bead item that matches the current state is refreshed.
        if (!isPerfectFoxBead)
        {
            UpdateFoxBead();
        }
        else
        {
            UpdatePerfectFoxBead();
        }
    }
}
