using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Lean.Pool;
using UnityEngine;

/// <summary>
/// Enemy entity: each turn it sets up its next patterns and shows them as intent icons, then plays
/// them on its turn. An ability component on the same object can set its own patterns and runs when
/// an Ability pattern plays.
/// </summary>
public class Enemy : Entity
{
    /// <summary>
    /// Raised from Awake, so listeners hear of enemies spawned after the battle has started.
    /// </summary>
    public static event Action<Enemy> OnEnemyInstantiated;

    public event Action OnAbilityHandler;
    public event Action OnDeadHandler;
    public event Action<bool> OnFadeHandler;
    public event Action OnPatternHandler;
    public event Action OnPreTurnStart;

    [Header("▼ Enemy")]
    [SerializeField] private EnemySpriteController spriteController;
    [SerializeField] private Transform patternParent;
    [SerializeField] private float patternOffsetY = 0.3f;
    [Tooltip("Shows every intent as the unknown icon.")]
    [SerializeField] private bool hidePattern;
    [Tooltip("One pattern per turn, walked in order unless the ability selects the index.")]
    [SerializeField] private List<Pattern> enemyPatternList = new List<Pattern>();

    [HideInInspector] public int attackSpriteIndex;

    private EnemySO enemySO;
    private EnemyAbilityBase abilityBase;
    private GameObject hitEffectPrefab;
    private AudioClip hitSound;
    private int patternIndex = -1;

    /// <summary>
    /// This turn's patterns; icon i in actionIconList shows pattern i.
    /// </summary>
    private readonly List<Pattern> setPatternList = new List<Pattern>();
    private readonly List<UIEntityBuffItem> actionIconList = new List<UIEntityBuffItem>();

    public EnemySO EnemySO => enemySO;
    public EnemyAbilityBase AbilityBase => abilityBase;
    public EnemySpriteController SpriteController => spriteController;
    public Transform PatternParent => patternParent;
    public List<Pattern> EnemyPatternList => enemyPatternList;
    public List<UIEntityBuffItem> ActionIconList => actionIconList;
    public GameObject HitEffectPrefab => hitEffectPrefab;
    public AudioClip HitSound => hitSound;
    public CanvasGroup UICanvasGroup => uiCanvasGroup;

    protected override void Awake()
    {
        base.Awake();
        abilityBase = GetComponent<EnemyAbilityBase>();
        spriteRenderer = animator.GetComponent<SpriteRenderer>();
        mat = spriteRenderer.material;

        OnEnemyInstantiated?.Invoke(this);
    }

    /// <summary>
    /// Call after SetBattleSystem: the ability is set up here with the battle it joins. The order
    /// offset moves the sprite behind (negative) or in front of the prefab's sorting order.
    /// </summary>
    public void SetEnemyData(EnemySO so, int orderOffset = 0)
    {
        enemySO = so;

        spriteController.SetEnemySO(so);
        spriteController.SetSorting(spriteRenderer.sortingLayerName, spriteRenderer.sortingOrder + orderOffset);
        spriteController.SaveCurrentSorting();

        SetHitEffect(0);
        SetHitSound(0);
        UpdatePatternHight();

        if (abilityBase != null)
        {
            abilityBase.InitAbility(this, BattleSystem);
        }
    }

    /// <summary> Hit effect and sound come from the EnemySO skill lists; index 0 is the normal hit. </summary>
    public void SetHitEffect(int index)
    {
        var list = enemySO.SkillEffectObjList;
        hitEffectPrefab = list != null && list.Count > index ? list[index] : null;
    }

    public void SetHitSound(int index)
    {
        var list = enemySO.SkillSoundList;
        hitSound = list != null && list.Count > index ? list[index] : null;
    }

    /// <summary>
    /// Puts the intent icons just above the current sprite, e.g. after a change of form.
    /// </summary>
    public void UpdatePatternHight()
    {
        Vector3 pos = patternParent.position;
        pos.y = spriteRenderer.transform.position.y + spriteRenderer.bounds.size.y + patternOffsetY;
        patternParent.position = pos;
    }

    #region Pattern
    /// <summary>
    /// Sets up the next turn. An ability that always goes first may set the patterns itself; when
    /// it declines, the pattern index comes from the ability or from the next entry of the list.
    /// </summary>
    public void EnemyPatternSetup(Player target)
    {
        PatternClear();

        if (IsDead)
            return;

        if (abilityBase != null && abilityBase.IsAlwaysFirstAbility && abilityBase.SetPatternAbility(hidePattern))
        {
            ComputeState();
            return;
        }

        if (enemyPatternList.Count == 0)
            return;

        if (abilityBase != null && abilityBase.IsSelectPattern)
            patternIndex = abilityBase.SelectPatternIndex();
        else
            patternIndex = (patternIndex + 1) % enemyPatternList.Count;

        Pattern data = enemyPatternList[patternIndex];
        // A set range is rolled inclusively; otherwise the fixed value is used.
        Pattern pattern = new Pattern
        {
            patternName = data.patternName,
            value = data.maxValue > 0 ? UnityEngine.Random.Range(data.minValue, data.maxValue + 1) : data.value
        };

        if (pattern.patternName == EnemyPattern.Attack)
            pattern.value = AbyssAttack(pattern.value);

        AbilityPatternSetup(pattern);
        actionIconList.Add(ShowPatternItem(pattern));
        ComputeState();
    }

    public void AbilityPatternSetup(Pattern pattern)
    {
        setPatternList.Add(pattern);
    }

    /// <summary>
    /// Drops this turn's patterns and returns their icons to the pool.
    /// </summary>
    public void PatternClear()
    {
        foreach (var item in actionIconList)
        {
            LeanPool.Despawn(item.gameObject);
        }

        actionIconList.Clear();
        setPatternList.Clear();
    }

    private UIEntityBuffItem ShowPatternItem(Pattern pattern)
    {
        if (hidePattern)
            return EnemyActionManager.instance.ShowUnknownItem(patternParent);

        switch (pattern.patternName)
        {
            case EnemyPattern.Attack:
                return EnemyActionManager.instance.ShowAttackItem(patternParent, EnemyComputeDamage(pattern.value));
            case EnemyPattern.Shield:
                return EnemyActionManager.instance.ShowShieldItem(patternParent, ComputeShield(pattern.value));
            default:
                return EnemyActionManager.instance.ShowAbilityItem(patternParent, 0, abilityBase.DescInfo, abilityBase.Icon, false);
        }
    }

    /// <summary>
    /// Plays this turn's patterns in order. Each one waits until every action it started is over
    /// and the battle check has answered; a stop ends the turn. A fainted enemy skips its patterns.
    /// </summary>
    public IEnumerator EnemyPatternPlay(Player target)
    {
        isPatternEnd = false;

        OnPatternHandler?.Invoke();
        yield return new WaitUntil(() => !enemyActionTime);

        bool isFainting = statusMgr.HasDebuffType(eDebuffType.Fainting);

        // The count is read each pass, so patterns added while playing still run.
        for (int i = 0; i < setPatternList.Count && !isFainting && !IsDead; i++)
        {
            Pattern pattern = setPatternList[i];
            ResetStopAction();

            switch (pattern.patternName)
            {
                case EnemyPattern.Attack:
                    AttackPattern(target, pattern.value);
                    break;
                case EnemyPattern.Shield:
                    AddShield(pattern.value);
                    break;
                case EnemyPattern.Ability:
                    OnAbilityHandler?.Invoke();
                    break;
            }

            // The icon is hidden right after the action starts, so an ability can reach its own
            // icons as the first children of PatternParent.
            if (i < actionIconList.Count)
                actionIconList[i].HidePatternItem();

            yield return new WaitUntil(() => !enemyActionTime && !target.enemyActionTime);

            EffectExecuted();
            yield return new WaitUntil(() => HasStopAction != null);
            if (HasStopAction == true)
                break;

            yield return new WaitForSeconds(0.5f);
        }

        isPatternEnd = true;
    }

    private void AttackPattern(Player target, int damage)
    {
        spriteController.SetSkillIndex(attackSpriteIndex);
        animator?.SetTrigger(attackAnimTrigger);

        if (hitEffectPrefab != null)
        {
            LeanPool.Despawn(LeanPool.Spawn(hitEffectPrefab, target.EffectTrs.position, hitEffectPrefab.transform.rotation), 1f);
            AudioController.PlaySound(hitSound);
        }

        Attack(target, damage);
    }

    /// <summary>
    /// Refreshes the shown intent values, e.g. after the enemy's power or the player's debuffs
    /// changed.
    /// </summary>
    public void ComputeState()
    {
        if (hidePattern)
            return;

        for (int i = 0; i < setPatternList.Count && i < actionIconList.Count; i++)
        {
            Pattern pattern = setPatternList[i];
            UIEntityBuffItem item = actionIconList[i];

            switch (pattern.patternName)
            {
                case EnemyPattern.Attack:
                    item.SetValueText(EnemyComputeDamage(pattern.value), pattern.value);
                    break;
                case EnemyPattern.Shield:
                    item.SetValueText(ComputeShield(pattern.value), pattern.value);
                    break;
                case EnemyPattern.Ability:
                    if (abilityBase != null)
                        abilityBase.AbilityComputeState(item);
                    break;
            }
        }
    }

    /// <summary>
    /// The damage an attack of this value would deal to the player, with this enemy's modifiers.
    /// </summary>
    public int EnemyComputeDamage(int damage)
    {
        Entity target = BaseStageManager != null ? BaseStageManager.Player : null;
        return ComputeAttackDamage(target, damage);
    }

    private int AbyssAttack(int attack)
    {
        AbyssManager abyss = SingletonPass<GameDataManager>.instance.AbyssLevelManager;
        switch (enemySO.EnemyKind)
        {
            case EnemyKind.Elite:
                return abyss.EliteEnemyAttack(attack);
            case EnemyKind.Boss:
                return abyss.BossEnemyAttack(attack);
            default:
                return abyss.NormalEnemyAttack(attack);
        }
    }
    #endregion

    #region Entity
    public override void StartTurn()
    {
        OnPreTurnStart?.Invoke();
        base.StartTurn();
    }

    public override int TakeDamage(int _damage, Entity attacker = null)
    {
        int dmg = base.TakeDamage(_damage, attacker);
        // A killing hit raises no damaged event, so nothing reacts to it from a corpse.
        if (IsDead)
        {
            return dmg;
        }

        OnDamageEvent();
        return dmg;
    }

    public override IEnumerator Death()
    {
        PatternClear();
        AudioController.PlayRandomSound(AudioController.Sounds.enemyDeath);

        // Kill counts for the experience quests: keys 0, 1 and 2 follow EnemyKind.
        if (BattleSystem != null)
        {
            SingletonPass<GameDataManager>.instance.stageProgressData.expQuestData.killEnemyCount[(int)enemySO.EnemyKind]++;
        }

        OnDeadHandler?.Invoke();

        yield return base.Death();
    }

    /// <summary>
    /// Leaves the battle without dying: no more patterns, no tooltip, and no longer a target.
    /// </summary>
    public void Run()
    {
        PatternClear();
        SingletonPass<GameDataManager>.instance.DescManager.DestroyCheck(_descHandler);
        _descHandler.gameObject.SetActive(false);
        BattleSystem.Enemies.Remove(this);
    }

    public override void FadeInFog(bool onFade)
    {
        base.FadeInFog(onFade);
        OnFadeHandler?.Invoke(onFade);
    }

    public override void ShowEntity(bool showCharacter, float fadeTime = 0f)
    {
        base.ShowEntity(showCharacter, fadeTime);
        spriteRenderer.DOFade(showCharacter ? 1f : 0f, fadeTime);
    }

    protected override void SetDescItemList()
    {
        _descList.Clear();

        // Intents still waiting to play come first.
        foreach (var item in actionIconList)
        {
            if (item.gameObject.activeSelf && item.DescInfo.Title != null)
                _descList.Add(new Description(item.DescInfo.Title, item.DescInfo.Description, item.DescInfo.Type));
        }

        base.SetDescItemList();
    }
    #endregion
}
