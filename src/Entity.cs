/*
 * Drives a battle character: stats, power, shield, damage, healing, death and the on-screen
 * feedback for each. An attack flows Attack → ComputeAttackDamage → target.TakeDamage →
 * DamageShield → ConsumeHP, with status, relic and ability modifiers applied along the way. The
 * status manager, stat panel and animator are shared by these steps, and events report each stage
 * to listeners. SetStat must run before anything reads Stats, and SetBattleSystem before AddPower,
 * which calls into BattleSystem.
 */
using UnityEngine;
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using Lean.Pool;
using UnityEngine.Rendering;
using I2.Loc;
using Sirenix.Utilities;

public class Entity : MonoBehaviour
{
    /// <summary>
    /// Found on the same GameObject in Awake and may be absent, so every use must allow for null.
    /// </summary>
    protected ScrollCollector scrollCollector;

    protected SpriteRenderer spriteRenderer;
    protected Material mat;

    protected CameraShake cameraShake;

    public SaveStats Stats { get; protected set; }

    protected readonly string damageAnimTrigger = "Damage";
    protected readonly string attackAnimTrigger = "Attack";
    protected readonly string skillAnimBool = "Skill";
    protected readonly string positiveAnimTrigger = "Positive";

    /// <summary>
    /// Raised by StatusChanged, which AddPower calls after every power change.
    /// </summary>
    public Action OnStatusChanged;
    public delegate void OnEffectExecuted();

    public event OnEffectExecuted OnEffectExecutedHandler;

    public delegate void OnAttackEntity();

    public event OnAttackEntity OnAttackEntityHandler;
    public event Action OnMyStartHandler;

    /// <summary> 일반적인 캐릭터 최대 체력 </summary>
    public virtual int MaxHp { get { return Stats.MaxHp; } }

    /// <summary> 일반적인 캐릭터 현재 남은 체력 </summary>
    public int CurrentHp { get { return Stats.CurrentHp; } }
    /// <summary> 위력 변수 </summary>
    public int PowerPoint { get { return _powerPoint; } }
    /// <summary> 쉴드 변수 </summary>
    public int ShieldPoint { get { return _shieldPoint; } }

    /// <summary> 치명타 확률 </summary>
    public float CriticalChance { get { return _criticalChance; } }

    /// <summary>
    /// Not assigned anywhere in this class.
    /// </summary>
    protected Entity curTarget;
    protected bool forceNextCritical;

    protected bool didAttackThisTurn;

    /// <summary>
    /// Any HP at or below zero counts as dead, so both 0 and negative values stop TakeDamage,
    /// DebuffTakeDamage and StartTurn.
    /// </summary>
    public virtual bool IsDead { get { return Stats.CurrentHp <= 0; } }

    public bool IsPlayer { get { return controlType == EntityControlType.Player; } }

    /// <summary>
    /// Stays null until Stop is called, so readers of HasStopAction can tell "never set" apart from
    /// an explicit false; ResetStopAction returns it to null.
    /// </summary>
    protected bool? _stopAction;          // 캐릭터 이동 여부

    protected int _powerPoint;
    protected int _shieldPoint;
    protected float _criticalChance;

    [SerializeField] EntityControlType controlType;

    [SerializeField] protected Transform effectTrs; 

    [SerializeField] protected EntityStatusManager statusMgr;
    public EntityStatusManager StatusMgr => statusMgr;

    [SerializeField] protected Transform _buffParent;
    [SerializeField] protected PlayerStateManager playerStateManager;
    public PlayerStateManager PlayerStateManager => playerStateManager;
    [HideInInspector] public bool enemyActionTime; // 해당 캐릭터 행동 여부
    [HideInInspector] public bool isCounterAttack = false;
    public bool isDirectAttack = false; // 직접 공격 여부
    public Transform EffectTrs { get { return effectTrs; } }

    [SerializeField] protected DescriptionHandler _descHandler;
    protected List<Description> _descList = new List<Description>();

    // 버프용
    protected List<UIEntityBuffItem> _buffAbilityList = new List<UIEntityBuffItem>();
    public List<UIEntityBuffItem> BuffAbilityList => _buffAbilityList;
    /// <summary> MVC패턴 부분 </summary>
    [Header("▼ Entity UI")]
    [SerializeField] protected CanvasGroup uiCanvasGroup;
    [SerializeField] private UIEntityStatPanel uiEntityStatPanel;
    public UIEntityStatPanel UiEntityStatPanel => uiEntityStatPanel;
    /// <summary> UI 메시지 패널 </summary>
    [SerializeField] private EntityMessagePanel entityMessage;
    public ScrollCollector ScrollCollector { get { return scrollCollector; } }
    

    [Header("▼ Entity Animator")]
    [SerializeField] protected Animator animator;
    public Animator EntityAnimator => animator;
    public string SkillAnimBool => skillAnimBool;
    public void ResetStopAction() => _stopAction = null;
    public bool? HasStopAction => _stopAction;      // 액션 정지 여부(상태이상)
    public Transform BuffParent => _buffParent;

    public Entity LastAttacker { get; protected set; }

    public bool isPatternEnd { get; protected set; }    // 연속행동 종료 여부

    public bool DidAttackThisTurn => didAttackThisTurn;

    public void ResetAttackFlag() => didAttackThisTurn = false;

    /// <summary>
    /// Camera.main must exist with a CameraShake component, or this throws before the scroll
    /// collector is set up.
    /// </summary>
    protected virtual void Awake()
    {
        cameraShake = Camera.main.GetComponent<CameraShake>();
        scrollCollector = GetComponent<ScrollCollector>();
        scrollCollector?.Setup(this);
    }

    /// <summary>
    /// Subscribed here and removed in OnDisable so a disabled entity does not react to language
    /// changes.
    /// </summary>
    protected virtual void OnEnable()
    {
        LocalizationManager.OnLocalizeEvent += OnLanguageChanged;
    }

    protected virtual void OnDisable()
    {
        LocalizationManager.OnLocalizeEvent -= OnLanguageChanged;
    }

    /// <summary>  Base 캐릭터 스탯 세팅 </summary>
    public virtual void SetStat(SaveStats saveStats)
    {
        Stats = saveStats;
        uiEntityStatPanel.StatHealthBar.Setup(MaxHp, Stats.CurrentHp);
        _descHandler.SetDescAction(SetDescItemList);
    }
    /// <summary> 캐릭터 턴 종료 </summary>
    public virtual void TurnOver()
    {

    }
    /// <summary> 플레이어 턴 시작 </summary>
    public virtual void StartTurn()
    {
        if(IsDead)
            return;

        ResetAttackFlag();

        if (!statusMgr.HasBuffType(eBuffType.ExtendShield))
            DeleteShield();

        statusMgr.OnMyTurnStart(); // 버프 턴 시작 처리
        statusMgr.ExcuteDebuff();  // 디버프 턴 시작 처리

        OnMyStartHandler?.Invoke();
    }
    public void StatusChanged()
    {
        OnStatusChanged?.Invoke();
    }
    public virtual void EffectExecuted()
    {
        OnEffectExecutedHandler?.Invoke();
    }
    public virtual void SummonerAttackExecuted()
    {
        OnEffectExecutedHandler?.Invoke();
    }
    /// <summary> 행동 정지 여부 </summary>
    public virtual void Stop(bool value)
    {
        _stopAction = value;
    }
    /// <summary> 대미지 입기 </summary>
    public virtual int TakeDamage(int _damage, Entity attacker = null)
    {
        int dam = 0;
        int damage = 0;

        if(IsDead)
            return dam;

        // Recorded before any early return below, so OnDamageEvent reports this attacker even if
        // the hit is avoided.
        LastAttacker = attacker;

        // 외부 modifier 적용
        damage = statusMgr.HasAnyStatus
            ? statusMgr.ApplyTakeDamageMods(_damage)
            : _damage;

        damage = GetModifiedTakeDamage(damage);

        Player player = this as Player;
        Enemy enemy = this as Enemy;
        if(player != null)
            damage = player.RelicMgr.ApplyFinalDamageReducers(damage);
        else if(enemy != null && enemy.AbilityBase != null)
            damage = enemy.AbilityBase.TakeDamageCompute(damage);

        // Every hit that reaches this point deals at least 1 before Endurance and shields are
        // applied.
        if(damage < 1)
            damage = 1;

        // Listeners get the value after modifiers but before Endurance and shield.
        OnDamagedValueHandler?.Invoke(damage);

        if(statusMgr.HasBuffType(eBuffType.Endurance))
        {
            if(damage > 0)
                damage = 1;
        }

        dam = DamageShield(damage);

        if(dam > 0 && statusMgr.HasBuffType(eBuffType.Avoidance))
        {
            statusMgr.OnEffectActive(eStatusType.Buff, (int)eBuffType.Avoidance);
            return 0;
        }

        // A relic that prevents death turns a lethal hit into 0, and ConsumeHP then ignores it; a
        // hit that leaves the player above 0 does not trigger it.
        if(player != null && dam > 0)
        {
            SurviveLethalDamageEffect lethalEffect = player.RelicMgr.GetRelic<SurviveLethalDamageEffect>();
            if(lethalEffect != null && lethalEffect.IsAvailable && dam >= CurrentHp)
            {
                lethalEffect.TriggerEffect();
                dam = 0;
            }
        }

        ConsumeHP(dam, attacker);
        return dam;
    }
    protected void DamageValueHandler(int damage)
    {
        OnDamagedValueHandler?.Invoke(damage);
    }
    /// <summary>
    /// Status에서 불리는 체력 감소 처리
    /// </summary>
    public virtual int DebuffTakeDamage(int damage)
    {
        // 데미지 값 전송
        int dam = 0;


        if (IsDead)
            return dam;

        dam = damage;

        ConsumeHP(damage);

        return dam;
    }
    /// <summary>
    /// Returns what the shield could not block. Example: shield 4, damage 10 → absorbs 4, returns
    /// 6, shield hidden; shield 15, damage 10 → returns 0 and shows the shield weakened to 5.
    /// </summary>
    public virtual int DamageShield(int damage)
    {
        int dam = damage;

        if (_shieldPoint > 0)
        {
            // 쉴드로 감소시킬 수 있는 피해량
            int absorbed = Mathf.Min(_shieldPoint, damage);
            _shieldPoint -= absorbed;

            // 쉴드로 못 막은 나머지 데미지
            dam = damage - absorbed;

            Singleton<TextEventManager>.instance.DamageShield(transform.position, absorbed);

            if(_shieldPoint > 0)
            {
                uiEntityStatPanel.WeakenShield(_shieldPoint);
            }
            else
                uiEntityStatPanel.HideShield();
        }
        else
            uiEntityStatPanel.HideShield();

        return dam;
    }

    protected void OnDamageEvent()
    {
        OnDamaged?.Invoke(LastAttacker);
    }

    /// <summary>
    /// HP loss is capped at current HP while the floating text shows the full amount. Example: 3
    /// HP, 8 damage → text shows 8, HP and bar drop by 3, death coroutine starts. Zero or negative
    /// damage does nothing.
    /// </summary>
    public virtual void ConsumeHP(int damage, Entity attacker = null)
    {
        if(damage <= 0)
            return;

        int actualHpLoss = Mathf.Min(CurrentHp, damage);
        this.Stats.AddCurrentHp(-actualHpLoss);
        
        // ✅ 텍스트는 전체 damage 만큼 표시 (오버킬 포함)
        Singleton<TextEventManager>.instance.DamageHp(transform.position, damage);
        
        // ✅ 실제 잃은 체력만큼만 이벤트 발생
        OnHpDamagedHandler?.Invoke(actualHpLoss);
        
        if(CurrentHp <= 0)
        {
            StartCoroutine(Death());
        }
        else
        {
            animator?.SetTrigger(damageAnimTrigger);
        }

        uiEntityStatPanel.StatHealthBar?.TakeDamage(actualHpLoss);  // ✅ 실제 손실량만 UI 바에
    }

    public void ReduceHp(int damage)
    {
        this.Stats.AddCurrentHp(-damage);
        uiEntityStatPanel.StatHealthBar?.TakeDamage(damage);
    }

    /// <summary>
    /// The returned DamageInfo holds the part that did not reach HP (computed minus actual loss)
    /// and the HP loss. Example: computed 10, target's shield takes 4 → DamageInfo(4, 6). HP-loss
    /// events only fire when the target really lost HP.
    /// </summary>
    public virtual DamageInfo Attack(Entity target, int damage)
    {
        if(target.IsDead) return new DamageInfo(0, 0);

        int computedDamage = ComputeAttackDamage(target, damage);

        if(statusMgr.HasAnyStatus)
            statusMgr.OnCauseDamage();

        int actualHpLoss = target.TakeDamage(computedDamage, this);

        if(actualHpLoss > 0)   // 체력이 실제로 깎인 경우에만
        {
            OnHpAttackHandler?.Invoke(actualHpLoss);          // 1. 공격자 자신에게
            OnDealtHpDamageToTarget?.Invoke(target, actualHpLoss);  // 2. 타겟 정보 포함
        }

        OnAttackEntityHandler?.Invoke();

        return new DamageInfo(computedDamage - actualHpLoss, actualHpLoss);
    }

    /// <summary>
    /// Order matters: overridable base modifier, then status modifiers, then flat power added, then
    /// the attacker's own Suppression subtracted, floored at 0. Example: 5 base, 3 power, 2
    /// Suppression → 6; with 10 Suppression → 0.
    /// </summary>
    public int ComputeAttackDamage(Entity target, int damage)
    {
        int computedDamage = GetModifiedDamage(damage);

        if(statusMgr.HasAnyStatus)
            computedDamage = statusMgr.ApplyDamageMods(computedDamage, target);

        computedDamage += PowerPoint;

        // 공격자의 Suppression(저지)를 공격 대미지에서 차감
        computedDamage -= statusMgr.GetDebuffValue(eDebuffType.Suppression);

        if(computedDamage < 0)
            computedDamage = 0;

        return computedDamage;
    }

    public event Action<int> OnHpAttackHandler;
    public event Action<Entity, int> OnDealtHpDamageToTarget;  // 추가 (include target)
    public event Action<Entity> OnDamaged;
    public event Action<int> OnDamagedValueHandler; // 받는 대미지 미리보기
    public event Action<int> OnHpDamagedHandler;
    public event Action OnGetShieldHandler;

    /// <summary>
    /// The value passes status modifiers first and the total never drops below 0. Example: 0 → 3
    /// shows the power icon; 3 → 1 weakens it; 2 with −5 becomes 0 and hides it. Enemy state is
    /// recomputed afterwards.
    /// </summary>
    public virtual void AddPower(int power)
    {
        power = statusMgr.ApplyPowerGainedMods(power);

        bool firstStack = PowerPoint == 0;

        int old = _powerPoint;
        _powerPoint += power;

        if(_powerPoint <= 0)
        {
            _powerPoint = 0;
            uiEntityStatPanel.HidePower();
        }
        else if(firstStack)
        {
            uiEntityStatPanel.ShowPower(_powerPoint);
        }
        else
        {
            if(_powerPoint > old)
                uiEntityStatPanel.BuffPower(_powerPoint);
            else if(_powerPoint < old)
                uiEntityStatPanel.WeakenPower(_powerPoint);
        }

        BattleSystem.ComputeEnemyState();
        StatusChanged();
    }
    /// <summary>
    /// A shield value that ComputeShield reduces to 0 returns early, so no animation, UI update or
    /// OnGetShieldHandler happens.
    /// </summary>
    public virtual void AddShield(int shield)
    {
        shield = ComputeShield(shield);

        if(shield == 0)
            return;

        bool firstStack = _shieldPoint == 0;

        animator?.SetTrigger(positiveAnimTrigger);

        _shieldPoint += shield;

        if(firstStack)
            uiEntityStatPanel.ShowShield(_shieldPoint);
        else
            uiEntityStatPanel.BuffShield(_shieldPoint);

        OnGetShieldHandler?.Invoke();
        Debug.Log($"shield {shield} 추가 -> 현재 쉴드 {_shieldPoint}");
    }

    /// <summary>
    /// ShieldBlock blocks all shield gain. Modifiers run when any status is active, or when the
    /// player holds a ReduceProtectionEffect relic even with no status; negative results become 0.
    /// </summary>
    public int ComputeShield(int shield)
    {
        if(statusMgr.HasDebuffType(eDebuffType.ShieldBlock))
            return 0;

        bool hasReducedProtectionRelic = false;

        Player player = this as Player;
        if(player != null && player.RelicMgr.GetRelic<ReduceProtectionEffect>() != null)
        {
            hasReducedProtectionRelic = true;
        }

        if(statusMgr.HasAnyStatus || hasReducedProtectionRelic)
            shield = statusMgr.ApplyShieldMods(shield);

        if(shield < 0) shield = 0;

        return shield;
    }

    public void DeleteShield()
    {
        _shieldPoint = 0;
        uiEntityStatPanel.HideShield();
    }
    public virtual int GetModifiedDamage(int baseDamage)
    {
        // 기본 Entity는 그대로 반환 (Enemy에서 override)
        return baseDamage;
    }

    public virtual int GetModifiedTakeDamage(int damage)
    {
        // 기본 Entity는 그대로 반환 (Enemy에서 override)
        return damage;
    }
    /// <summary>
    /// Returns true only while a GuaranteedCritical buff is active; this method does not change any
    /// state itself.
    /// </summary>
    public bool ConsumeForceCritical()
    {
        if(statusMgr.HasBuffType(eBuffType.GuaranteedCritical))
            return true;

        return false;
    }
    public void AddCriticalChance(float critChance)
    {
        _criticalChance += critChance;
    }

    public void ForceNextCritical()
    {
        forceNextCritical = true;
        Debug.Log("다음 공격은 무조건 치명타 발동");
    }
    /// <summary>
    /// Called on the healer: the positive animation plays on this entity, while HP, text and health
    /// bar change on the target. A dead target is skipped.
    /// </summary>
    public virtual void Heal(Entity target, int heal)
    {
        if(target.IsDead)
            return;
            
        Debug.Log($"Heal {heal}");
        Singleton<TextEventManager>.instance.Healing(target.transform.position, heal);
        target.Stats.AddCurrentHp(heal);
        animator?.SetTrigger(positiveAnimTrigger);
        target.UiEntityStatPanel.StatHealthBar?.Heal(heal);
    }
    public void SkillDelayCoroutine(float time)
    {
        StartCoroutine(Cor_SkillDelayTime(time));
    }   
    /// <summary>
    /// Clears the Skill animator bool after the given delay, ending a skill pose started elsewhere.
    /// </summary>
    IEnumerator Cor_SkillDelayTime(float time)
    {
        yield return new WaitForSeconds(time);
        animator.SetBool(skillAnimBool, false);
    }
    /// <summary> 캐릭터 체력 풀인지 </summary>
    public bool IsFullHealth()
    {
        return CurrentHp == Stats.MaxHp;
    }   
    
    /// <summary> 캐릭터 사망 </summary>
    public virtual IEnumerator Death()
    {
        SingletonPass<GameDataManager>.instance.DescManager.DestroyCheck(_descHandler);    // 캐릭터 죽으면 정보창 해제
        _descHandler.gameObject.SetActive(false);

        yield return new WaitForSeconds(0.4f);

        float fadeTime = 1f;
        if(controlType == EntityControlType.Player) fadeTime = 2.5f;
        uiCanvasGroup.DOFade(0, fadeTime);
        // Only the first SpriteRenderer found in the children is faded, and only its fade
        // deactivates the object.
        SpriteRenderer spriteRend = transform.GetComponentInChildren<SpriteRenderer>();
        spriteRend.DOFade(0, fadeTime).OnComplete(() => gameObject.SetActive(false));

    }

    public void ApplyPoisonDamage(int poisonAmount)
    {
        StatusBase poison = statusMgr.GetDebuffBaseForType(eDebuffType.Poison);
        statusMgr.AddBuff(poison, poisonAmount, null);
    }

    /// <summary>
    /// Re-applies the target's current Poison value to the target through its status manager; with
    /// no Poison present nothing happens.
    /// </summary>
    public void DoublePoisonDamage(Entity target)
    {
        if(target.statusMgr.HasDebuffType(eDebuffType.Poison))
        {
            StatusBase poison = target.statusMgr.GetDebuffBaseForType(eDebuffType.Poison);

            target.statusMgr.AddBuff(poison,
                target.statusMgr.GetDebuffValue(eDebuffType.Poison), null);
        }
    }
    public void ApplyBreakDebuff(int stackCount)
    {
        StatusBase statusBase = statusMgr.GetDebuffBaseForType(eDebuffType.Break);
        statusMgr.AddBuff(statusBase, stackCount, null);
    }

    public void ConsumeShotRelatedBuffs()
    {
        if(StatusMgr.HasBuffType(eBuffType.Reflect))
        {
            StatusMgr.OnEffectActive(eStatusType.Buff, (int)eBuffType.Reflect);
        }
    }

    /// <summary>
    /// The Chills ratio is set on the status object after it is added, so the new ratio applies
    /// whether the debuff was new or already present.
    /// </summary>
    public void ApplyDamageReduction(int stackCount, float reducedAmount, Entity entity)
    {
        StatusBase statusBase = statusMgr.GetDebuffBaseForType(eDebuffType.Chills);

        statusMgr.AddBuff(statusBase, stackCount, entity);

        if(statusBase is DebuffChills chillDebuff)
        {
            chillDebuff.SetReducedRatio(reducedAmount);
        }
    }
    
    /// <summary>
    /// Waits one frame before adding the status, so it lands after whatever is running in the
    /// current frame.
    /// </summary>
    public void AddStatusNextFrame(StatusBase status, int value)
    {
        StartCoroutine(Cor_AddStatusNextFrame(status, value));
    }

    IEnumerator Cor_AddStatusNextFrame(StatusBase status, int value)
    {
        yield return null;
        StatusMgr.AddBuff(status, value, null);
    }

    /// <summary>
    /// The buff sound can be replaced by the effect's Excute-phase audio; the effect prefab lives
    /// for its lifeTime, or 1 s when that is not positive.
    /// </summary>
    public void PlayPositiveAnim(BaseDeckEffect deckEffect = null)
    {
        animator?.SetTrigger(positiveAnimTrigger);

        AudioClip clip = AudioController.GetRandomClip(AudioController.Sounds.buff);

        if (deckEffect != null)
        {
            PhaseEffect phaseEffect = deckEffect.EffectSet.TryGet(eEffectPhase.Excute);
            if (phaseEffect != null)
            {
                float duration = phaseEffect.lifeTime > 0 ? phaseEffect.lifeTime : 1f;
                PlayEffect(phaseEffect.prefab, duration);
                phaseEffect.OverlapAudioClip(ref clip);
            }
        }

        AudioController.PlaySound(clip, 1f, 0, 1f);
    }


    protected virtual void OnLanguageChanged()
    {
        
    }

    protected virtual void GetEntityDesc()
    {
        
    }

    /// <summary>
    /// Appends entries in this order: power, shield, UI buff items, then each active status split
    /// into buff and debuff descriptions, skipping null ones; then it opens the popup with the
    /// list.
    /// </summary>
    protected virtual void SetDescItemList()
    {
        if(_powerPoint != 0)
        {
            string key = "PatternNameDesc/Keyword_Power";
            string title = LocalizationManager.GetTranslation(key);

            key = "PatternInfoDesc/Action_Power";
            string desc = string.Format(LocalizationManager.GetTranslation(key), _powerPoint);

            _descList.Add(new Description(title, desc, eEntityPattern.Attack));
        }

        if(_shieldPoint != 0)
        {
            string key = "PatternNameDesc/Keyword_Shield";
            string title = LocalizationManager.GetTranslation(key);

            key = "PatternInfoDesc/Action_Defense";
            string desc = string.Format(LocalizationManager.GetTranslation(key), _shieldPoint);

            _descList.Add(new Description(title, desc, eEntityPattern.Shield));
        }

        // 버프
        if(_buffAbilityList.Count != 0)
        {
            for(int i = 0; i < _buffAbilityList.Count; i++)
            {
                _descList.Add(new Description(_buffAbilityList[i].DescInfo.Title,
                    _buffAbilityList[i].DescInfo.Description,
                    _buffAbilityList[i].DescInfo.Type));
            }
        }

        // 스테이터스
        if(statusMgr.HasAnyStatus)
        {
            foreach(var status in statusMgr.ActiveStatus)
            {
                if(status.StatusType == eStatusType.Buff)
                {
                    var desc = SingletonPass<GameDataManager>.instance.DescManager.BuffDescription(status);
                    if(desc != null)
                        _descList.Add(desc);
                }
                else
                {
                    var desc = SingletonPass<GameDataManager>.instance.DescManager.DebuffDescription(status);
                    if(desc != null)
                        _descList.Add(desc);
                }
            }
        }


        SingletonPass<GameDataManager>.instance.DescManager.gameObject.SetActive(true);

        SingletonPass<GameDataManager>.instance.DescManager
            .OpenDescriptionPopup(_descHandler, transform, _descList);
    }
    /// <summary> UI 메시지 활성화 </summary>
    public void SetMassageActive(string key, bool isAuto)
    {
        if(isAuto == true)
            StartCoroutine(entityMessage.Cor_MassageActive(key));
        else
            entityMessage.ShowMessage(key);
    }
    /// <summary> UI 메시지 비활성화 </summary>
    public void HideMessage()
    {
        entityMessage.HideMessage();
    }
    public virtual void FadeInFog(bool onFade)
    {
        // The shader flag receives 1 for true and 0 for false.
        mat.SetFloat("_FadeOn", Convert.ToInt32(onFade));
    }

    public virtual void ShowEntity(bool showCharacter, float fadeTime = 0f)
    {

    }

    public void ShowEntityStatUI(bool showUI)
    {
        uiEntityStatPanel.gameObject.SetActive(showUI);
    }

    public void PlayEffect(GameObject effect, float waitTime = 0.5f)
    {
        // Pooled spawn at the effect anchor, returned to the pool after waitTime seconds.
        LeanPool.Despawn(LeanPool.Spawn(effect, effectTrs.position, Quaternion.identity), waitTime);
    }
    public void CameraShake()
    {
        if(cameraShake)
        {
            cameraShake.Shake();
        }

    }
    /// <summary>
    /// BattleSystem and the status manager's link are set only when the manager is a BattleSystem;
    /// otherwise BattleSystem keeps its previous value. BaseStageManager is always replaced.
    /// </summary>
    public virtual void SetBattleSystem(BaseStageManager manager)
    {
        // BattleSystem으로 캐스팅 시도
        if(manager is BattleSystem bs)
        {
            BattleSystem = bs;
            statusMgr.SetBattleSystem(bs);
        }

        // 공통 참조도 유지하고 싶으면 저장
        BaseStageManager = manager;
    }

    public BattleSystem BattleSystem {get; protected set;}
    public BaseStageManager BaseStageManager {get; protected set;}

}
