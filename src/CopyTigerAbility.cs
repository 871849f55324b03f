/*
 * Runs a boss ability that cycles through four scroll-themed patterns against the player.
 * SelectPatternIndex chooses the next pattern and refreshes its icon and description.
 * AbilityBranch, subscribed in SetAbility, later sets the skill motion and runs that pattern.
 * Mimicry and Imitation fill the shared scrolls list from the player's collected scrolls, and
 * Cor_UseDeck replays their effects on this enemy. Disguise debuffs spawned items, and
 * AuditoryHallucination applies Disarray once a collection threshold is reached.
 */
using DG.Tweening;
using I2.Loc;
using Lean.Pool;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Unity.VisualScripting;
using UnityEngine;

/// <summary>
/// Pattern indices are 0 Disguise, 1 Mimicry, 2 AuditoryHallucination and 3 Imitation; the same
/// index drives AbilityBranch and UpdateDescriptionText.
/// </summary>
public class CopyTigerAbility : EnemyAbilityBase
{
    #region 복사 게임 패턴

    // 복사 게임 배치 (이펙트, 사운드) : 둘 다
    [SerializeField] ParticleSystem bothFeetEff;
    [SerializeField] AudioClip bothFeetSnd;
    // 코드의 인자: 스크롤을 갖는 카드 2장 추가
    int disguiseCount = 2;

    // 관찰 (이펙트, 사운드) : 한 발
    [SerializeField] ParticleSystem oneFootEff;
    [SerializeField] AudioClip oneFootSnd;
    // 코드의 인자 : 지정 턴 동안 혼란 상태로 만듦
    int mimicryDisarrayTurn = 1;

    // 청취(이펙트, 사운드) : 둘 다
    [SerializeField] ParticleSystem bothFoot2Eff;
    [SerializeField] AudioClip bothFoot2Snd;
    // 코드의 인자 : 지정 턴 동안 혼란 상태로 만듦, 혼란의 수치(숨 + 스크롤의 개수) : 지정된 수치 이상에서 #턴 혼란 상태
    int auditoryHallucinationDisarrayTurn = 1;
    /// <summary>
    /// Compared with TotalCollectCount using &gt;=, so with 3 the debuff fires at three or more
    /// collected.
    /// </summary>
    int auditoryHallucinationCount = 3;
    #endregion

    /// <summary>
    /// Queue for Cor_UseDeck; cleared at the start of Mimicry and Imitation, and each entry's
    /// isUsed flag tracks replay progress.
    /// </summary>
    List<CollectedScroll> scrolls = new();
    /// <summary>
    /// Passed as the third argument to every effect's Execute; Mimicry sets 1 and Imitation sets 2.
    /// </summary>
    float scrollFold = 1f;
    #region icon
    [SerializeField] BuffIcon disguiseIcon;
    [SerializeField] BuffIcon mimicryIcon;
    [SerializeField] BuffIcon imitationIcon;
    [SerializeField] BuffIcon auditoryHallucinationIcon;
    #endregion

    #region Description
    DescInfo disguiseDescInfo;
    DescInfo mimicryDescInfo;
    DescInfo imitationDescInfo;
    DescInfo auditoryHallucinationDescInfo;
    #endregion
    int skillMotionIndex;
    int patternIndex;
    /// <summary>
    /// Lets MimicryDisarray apply Disarray at most once until the next Mimicry resets it.
    /// </summary>
    bool isDisarray = false;

    /// <summary>
    /// Both handlers are added with +=, so calling this twice would run each of them twice per
    /// event.
    /// </summary>
    public override void SetAbility()
    {
        _isSelectPattern = true;
        _selfEnemy.OnAbilityHandler += AbilityBranch;
        _selfEnemy.OnHpAttackHandler += MimicryDisarray;
    }

    /// <summary>
    /// The field starts at 0, so the first pick is 1 or 2 (Range's int upper bound is exclusive).
    /// From 1 or 2 the next pick is 3 if the player has Disarray, else 0. Example: 0 → 2,
    /// AuditoryHallucination applies Disarray → 3 Imitation → 1 or 2.
    /// </summary>
    public override int SelectPatternIndex()
    {
        if(patternIndex == 0 || patternIndex == 3)
        {
            patternIndex = UnityEngine.Random.Range(1, 3);
        }
        else
        {
            if (_battleSystem.Player.StatusMgr.HasDebuffType(eDebuffType.Disarray))
            {
                patternIndex = 3;
            }
            else
            {
                patternIndex = 0;
            }
        }
        // Refreshes the icon and description here so the shown intent matches the index just
        // chosen.
        UpdateDescriptionText();
        return patternIndex;
    }

    void AbilityBranch()
    {    
        // 스킬 동작, 컨트롤러 업데이트
        if(patternIndex == 0 || patternIndex == 2)
        {
            // Patterns 0 and 2 use motion 1; patterns 1 and 3 pick motion 2 or 3 at random.
            skillMotionIndex = 1;
        }
        else if(patternIndex == 1 || patternIndex == 3)
        {
            skillMotionIndex = UnityEngine.Random.Range(2,4);
        }
        _selfEnemy.SpriteController.SetSkillIndex(skillMotionIndex);

        switch(patternIndex)
        {
            case 0:
                // Only Disguise sets the skill animation here. The other patterns set it inside
                // their methods after their early-return checks, so a pattern that returns early
                // plays no skill animation.
                _selfEnemy.EntityAnimator.SetBool(_selfEnemy.SkillAnimBool, true);
                _selfEnemy.SkillDelayCoroutine(0.5f);
                Disguise();
                break;
            case 1:
                Mimicry();
                break;
            case 2:
                AuditoryHallucination();
                break;
            case 3:
                Imitation();
                break ;
        }
    }

    /// <summary>
    /// Does nothing when the spawner is empty or when every spawned item already has debuff turns.
    /// </summary>
    void Disguise()
    {
        // 스크롤, 카드가 없으면 리턴
        if(_battleSystem.ScrollSpawner.SpawnedList.Count == 0)
        {
            return;
        }

        // 그 중 카드 선택(변장 x)
        List<SpawnableItem> enableSpawn = new();
        int spawnCount = disguiseCount;
        foreach (var obj in _battleSystem.ScrollSpawner.SpawnedList)
        {
            // Items that already carry a debuff are skipped, so they are not disguised twice.
            if (obj.CurrentItem.debuffTurn.Count == 0)
            {
                enableSpawn.Add(obj.CurrentItem);
            }
        }
        if (enableSpawn.Count == 0)
            return;
        // Clamps the count, e.g. one eligible item with disguiseCount 2 gives one disguise.
        if(enableSpawn.Count < disguiseCount)
        {
            spawnCount = enableSpawn.Count;
        }

        // 이펙트
        bothFeetEff.Play();
        AudioController.PlaySound(bothFeetSnd);

        for (int i = 0;i < spawnCount; i++)
        {
            int index = UnityEngine.Random.Range(0, enableSpawn.Count);
            var obj = enableSpawn[index];
            obj.SetDebuff(ScrollDebuff.Disguise);
            obj.SetDebuffTurn(ScrollDebuff.Disguise, 0);
            // Removal keeps each pick distinct, and Range is re-evaluated against the shrinking
            // Count.
            enableSpawn.Remove(obj); //동시에 겹치지 않도록 리스트에서 빼기
        }
    }

    /// <summary>
    /// Replays only the last collected scroll. Setting its isUsed to false makes it pending for
    /// Cor_UseDeck.
    /// </summary>
    void Mimicry()
    {
        scrolls.Clear();
        if (_battleSystem.Player.ScrollCollector.CollectedScrolls.Count == 0)
            return;
        // 이펙트
        oneFootEff.Play();
        AudioController.PlaySound(oneFootSnd);
        _selfEnemy.EntityAnimator.SetBool(_selfEnemy.SkillAnimBool, true);
        _selfEnemy.SkillDelayCoroutine(0.5f);
        // 스크롤 수거
        isDisarray = false;
        scrollFold = 1;
        var scroll = _battleSystem.Player.ScrollCollector.CollectedScrolls[_battleSystem.Player.ScrollCollector.CollectedScrolls.Count - 1];
       UIPlayerDeckItem orb = LeanPool.Spawn(_battleSystem.Player.ScrollCollector.OrbPrefab, _selfEnemy.PatternParent, false);
        orb.Orb.gameObject.SetActive(true);
        var gameObj = scroll.scrollSO.GetObject;
        var component = gameObj.GetComponent<Scroll>();
        scroll.isUsed = false;
        scrolls.Add(scroll); //StartCoroutine로 효과 실행

        StartCoroutine(Cor_UseDeck());
    }
    /// <summary>
    /// Runs on every HP attack and ignores hp; it acts only while the current pattern is Mimicry.
    /// </summary>
    void MimicryDisarray(int hp)
    {
        if(patternIndex == 1 && isDisarray == false)
        {
            isDisarray = true;
            StatusBase buff = _battleSystem.Player.StatusMgr.GetDebuffBaseForType(eDebuffType.Disarray);
            _battleSystem.Player.StatusMgr.AddBuff(buff, mimicryDisarrayTurn, null);
        }
    }

    /// <summary>
    /// Queues every collected scroll in collection order, and Cor_UseDeck replays them with
    /// scrollFold 2.
    /// </summary>
    void Imitation()
    {
        scrolls.Clear();
        if (_battleSystem.Player.ScrollCollector.CollectedScrolls.Count == 0)
            return;
        scrollFold = 2;
        oneFootEff.Play();
        AudioController.PlaySound(oneFootSnd);
        _selfEnemy.EntityAnimator.SetBool(_selfEnemy.SkillAnimBool, true);
        _selfEnemy.SkillDelayCoroutine(0.5f);
        foreach (var scroll in _battleSystem.Player.ScrollCollector.CollectedScrolls)
        {
            var orb = LeanPool.Spawn(_battleSystem.Player.ScrollCollector.OrbPrefab, _selfEnemy.PatternParent, false);
            // Places each spawned orb second among PatternParent's children.
            orb.transform.SetSiblingIndex(1);
            orb.Orb.gameObject.SetActive(true);
            var gameObj = scroll.scrollSO.GetObject;
            var component = gameObj.GetComponent<Scroll>();
            scroll.isUsed = false;
            scrolls.Add(scroll); //StartCoroutine로 효과 실행
        }
        StartCoroutine(Cor_UseDeck());
    }
    void AuditoryHallucination()
    {
        // 혼란을 일으킬 수 있는 조건이 되는지
        if (_battleSystem.Player.ScrollCollector.TotalCollectCount >= auditoryHallucinationCount)
        {
            // 이펙트, 사운드
            bothFeetEff.Play();
            AudioController.PlaySound(bothFeetSnd);
            _selfEnemy.EntityAnimator.SetBool(_selfEnemy.SkillAnimBool, true);
            _selfEnemy.SkillDelayCoroutine(0.5f);

            StatusBase buff = _battleSystem.Player.StatusMgr.GetDebuffBaseForType(eDebuffType.Disarray);
            _battleSystem.Player.StatusMgr.AddBuff(buff, auditoryHallucinationDisarrayTurn, null);
        }
    }

    /// <summary>
    /// Holds enemyActionTime true for the whole replay. It waits 1 second and resets the motion to
    /// 0, then always takes the first scroll not yet used.
    /// </summary>
    IEnumerator Cor_UseDeck()
    {
        _selfEnemy.enemyActionTime = true;
        yield return new WaitForSeconds(1f);
        _selfEnemy.SpriteController.SetSkillIndex(0);

        // Stops when HasStopAction is true or when no pending scroll remains.
        while (_selfEnemy.HasStopAction != true && scrolls.Any(x => !x.isUsed))
        {
            yield return new WaitForSeconds(0.3f);
            var scroll = scrolls.First(x => !x.isUsed);
			if ((bool)scroll.orbObject)
            {
                scroll.orbObject.UsePlayerDeck();
            }
            var scrollSO = scroll.scrollSO;
            var deckData = scroll.DeckData;
            var deckEffects = scrollSO.GetEffectsByLevel(scroll.EffectiveUpgradeLevel);
            foreach (var deckEffect in deckEffects)
            {
                // Each effect starts with ResetStopAction, and the wait after it blocks until
                // HasStopAction has a value; true ends the whole replay early.
                _selfEnemy.ResetStopAction();
				// Set only while the effect runs and cleared once the player's enemyActionTime
				// clears and EffectExecuted has been called.
				GameDataManager.instance.CurrentlyExecutingDeck = deckData;
				yield return StartCoroutine(deckEffect.Execute(_selfEnemy, scrollSO, scrollFold));
                yield return new WaitUntil(() => !_battleSystem.Player.enemyActionTime);
                _selfEnemy.EffectExecuted();
                GameDataManager.instance.CurrentlyExecutingDeck = null;
                yield return new WaitUntil(() => _selfEnemy.HasStopAction != null);
                if (_selfEnemy.HasStopAction == true)
                {
                    // On this early exit, the current scroll and any later ones keep isUsed false.
                    _selfEnemy.enemyActionTime = false;
                    yield break;
                }


				yield return new WaitForSeconds(0.2f);
            }
            // Marked only after all of the scroll's effects finish.
            scroll.isUsed = true;
        }

        _selfEnemy.enemyActionTime = false;
    }

    /// <summary>
    /// Builds a DescInfo from a localized title and description and makes it the active icon and
    /// description. Here disguiseCount (2) fills placeholder {0}.
    /// </summary>
    void UpdateDisguise()
    {
        string disguiseNameDesc = LocalizationManager.GetTranslation("PatternNameDesc/Keyword_Disguise");
        string disguiseDesc = string.Format(LocalizationManager.GetTranslation("PatternInfoDesc/Action_Disguise"), disguiseCount);
        disguiseDescInfo = new DescInfo
        {
            Title = disguiseNameDesc,
            Description = disguiseDesc,
            Type = eAbilityType.Disguise
        };
        _Icon = disguiseIcon;
        _descInfo = disguiseDescInfo;
    }
    void UpdateMimicry()
    {
        string mimicryNameDesc = LocalizationManager.GetTranslation("PatternNameDesc/Keyword_Mimicry");
        // mimicryDisarrayTurn fills {0}.
        string mimicryDesc = string.Format(LocalizationManager.GetTranslation("PatternInfoDesc/Action_Mimicry"), mimicryDisarrayTurn);
        mimicryDescInfo = new DescInfo
        {
            Title = mimicryNameDesc,
            Description = mimicryDesc,
            Type = eAbilityType.Mimicry
        };
        _Icon = mimicryIcon;
        _descInfo = mimicryDescInfo;
    }
    void UpdateImitation()
    {
        string imitationNameDesc = LocalizationManager.GetTranslation("PatternNameDesc/Keyword_Imitation");
        // This text takes no format arguments.
        string imitationDesc = LocalizationManager.GetTranslation("PatternInfoDesc/Action_Imitation");
        imitationDescInfo = new DescInfo
        {
            Title = imitationNameDesc,
            Description = imitationDesc,
            Type = eAbilityType.Imitation
        };
        _Icon = imitationIcon;
        _descInfo = imitationDescInfo;
    }
    void UpdateAuditoryHallucination()
    {
        string auditoryHallucinationNameDesc = LocalizationManager.GetTranslation("PatternNameDesc/Keyword_AuditoryHallucination");
        // Argument order matters: {0} is the collect threshold (3) and {1} is the turn count (1).
        string auditoryHallucinationDesc = string.Format(LocalizationManager.GetTranslation("PatternInfoDesc/Action_AuditoryHallucination"), auditoryHallucinationCount, auditoryHallucinationDisarrayTurn);
        auditoryHallucinationDescInfo = new DescInfo
        {
            Title = auditoryHallucinationNameDesc,
            Description = auditoryHallucinationDesc,
            Type = eAbilityType.AuditoryHallucination
        };
        _Icon = auditoryHallucinationIcon;
        _descInfo = auditoryHallucinationDescInfo;
    }
    /// <summary>
    /// Indices outside 0 to 3 leave the previous icon and description unchanged.
    /// </summary>
    protected override void UpdateDescriptionText()
    {
        switch (patternIndex)
        {
            case 0:
                UpdateDisguise();
                break;
            case 1:
                UpdateMimicry();
                break;
            case 2:
                UpdateAuditoryHallucination();
                break;
            case 3:
                UpdateImitation();
                break;
        }
    }
}
