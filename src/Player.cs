/*
 * Drives the player entity: it turns reticle drag input into weapon aiming and launching, plays
 * collected scrolls as deck effects one after another, and routes damage, healing and shield
 * changes through relic modifiers and achievements. Awake subscribes the aiming handlers to the
 * reticle, and SetCharacter and SetWeapon build the graphics and weapon children that most later
 * calls depend on. StartTurn or PrepareForExtraShot re-arms the weapon and enables dragging, and
 * releasing the reticle disables dragging again and fires the shot. UseDeck then drains the scroll
 * collector in a coroutine that pauses on the shared _stopAction flag between effects.
 * PrepareOnHitEffects fills a per-attack list of on-hit callbacks, and Attack runs that list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Player : Entity
{
    public event Action<SaveStats> OnDamagedHP;
    public event Action<Entity> OnHeal;
    public event Action<bool> OnAiming;
    public event Action OnProjectileLaunched;
    public event Action OnPreTurnStart;
    public event Action<ScrollUseContext> OnScrollUseCountChanged;
    public event Action OnUseDeck;

    private PlayerCharacterSO characterSO;
    private CharacterGraphics graphics;
    private BaseWeaponBehavior weaponBehavior;

    private string _playerName;
    private string _playerDesc;
    private string _maxCollisionTitle;
    private string _maxCollisionTxt;

    [HideInInspector] public int LastHpDamageTaken { get; private set; }
    public Vector3 HeadPosition => transform.position + headOffset;
    public BaseWeaponBehavior WeaponBehavior => weaponBehavior;
    public int PlayerTurnCount => playerTurnCount;
    public int ScrollUseCounter => scrollUseCounter;
    public bool CanAim { get; private set; }
    public bool IsAiming { get; private set; }
    public bool IsViewExpectedPathLine { get; set; }
    /// <summary>
    /// True once no drag projectiles from the current weapon remain alive.
    /// </summary>
    public bool IsDestoryProjectileForCollect => weaponBehavior.AliveDragProjectiles.Count == 0;

    /// <summary>
    /// Counts player turns. StartTurn increments it, and a value of 1 marks the first turn for the
    /// drag-animation decision.
    /// </summary>
    private int playerTurnCount = 0;

    [SerializeField] private DeckEffectManager deckEffectMgr;
    [SerializeField] private RelicManager relicMgr;
    [SerializeField] private MysteryBuffManager mysteryBuffMgr;

    // 조준/발사 관련
    [Header("▼ 투사체 조준/발사 시스템")]
    [SerializeField] private Reticle reticle;
    [SerializeField] private GlobalClickHandler globalClickHandler;
    [SerializeField] private Transform launchPoint;
    [Header("예상 경로 라인 렌더러")]
    [SerializeField] private ExpectedPathLine expectedPathLine;

    // 유물 조각 발동 위치
    [Header("유물 발동 효과 생성 위치")]
    [SerializeField] private Vector3 headOffset;
    
    /// <summary>
    /// Incremented once per scroll consumed in Cor_UseDeck. Only Awake resets it, so it keeps
    /// counting across turns for the lifetime of this object.
    /// </summary>
    private int scrollUseCounter;
    public Transform LaunchPoint => launchPoint;
    public DeckEffectManager DeckEffectManager => deckEffectMgr;
    public CharacterGraphics Graphics => graphics;
    public RelicManager RelicMgr => relicMgr;
    public bool HasTakenDamage { get; private set; }

    protected override void Awake()
    {
        base.Awake();

        playerTurnCount = 0;
        scrollUseCounter = 0;
        IsViewExpectedPathLine = true;

        // onSelectedReticle carries two handlers, which run in subscription order: OnUpdateAiming
        // first, then DrawExpectedLine.
        reticle.onStartedReticle += OnStartAiming;
        reticle.onSelectedReticle += OnUpdateAiming;
        reticle.onSelectedReticle += DrawExpectedLine;
        reticle.onDeselectedReticle += OnReleaseAiming;
        reticle.onCanceledReticle += OnCanceledAiming;
    }

    public override void SetStat(SaveStats saveStats)
    {
        base.SetStat(saveStats);
    }
    
    /// <summary>
    /// Destroys any previous graphics before building new ones, then takes the animator, sprite
    /// renderer and material from the new graphics for the base entity's use.
    /// </summary>
    public void SetCharacter(PlayerCharacterSO characterSO)
    {
        if (graphics)
            Destroy(graphics.gameObject);

        this.characterSO = characterSO.Clone() as PlayerCharacterSO;
        graphics = Instantiate(this.characterSO.Graphics, transform.position, Quaternion.identity, transform);
        if (graphics != null)
        {
            graphics.Initialise(this);

            animator = graphics.Animator;
            spriteRenderer = animator.GetComponent<SpriteRenderer>();
            mat = spriteRenderer.material;
        }
    }

    /// <summary>
    /// Replaces the weapon child and initialises it with this player and the launch point.
    /// GetEntityDesc is called afterwards because it reads weaponBehavior.WeaponData, so the
    /// description can only be built once a weapon exists.
    /// </summary>
    public void SetWeapon(WeaponSO weaponSO)
    {
        if (weaponBehavior)
            Destroy(weaponBehavior.gameObject);

        WeaponSO cp = weaponSO.Clone() as WeaponSO;
        weaponBehavior = Instantiate(cp.weaponBehavior, transform);
        weaponBehavior.Initialise(this, cp, launchPoint);

        globalClickHandler.Init(this);
        GetEntityDesc();
    }

    /// <summary>
    /// Ends input for the turn by disabling drag on the click handler and switching the weapon off.
    /// </summary>
    public override void TurnOver()
    {
        UseGlobalClickHandler(false);
        weaponBehavior.TurnOffWeapon();
    }

    /// <summary>
    /// OnPreTurnStart fires before base.StartTurn, so listeners see the state from before the turn
    /// begins. Relic post-turn-start handlers run only when a BattleSystem is present.
    /// </summary>
    public override void StartTurn()
    {
        OnPreTurnStart?.Invoke();
        base.StartTurn();
        
        playerTurnCount++;

        if (IsBattleContext())
        {
            relicMgr.RunPostTurnStartHandlers();
        }

        weaponBehavior.ResetWeapon();

        CanAim = true;
        scrollCollector.Clear();

        didAttackThisTurn = false;

        if (deckEffectMgr != null)
        {
            deckEffectMgr.OnTurnStart();
        }

        // 전투 씬의 1턴 시작 일때만 카메라 이동 드래그 비활성화
        bool immediatelyActiveDragAnim = (playerTurnCount == 1 && SingletonPass<GameDataManager>.instance.stageProgressData.IsFisrtStageFirstNode());
        UseGlobalClickHandler(true, immediatelyActiveDragAnim);
    }

    /// <summary>
    /// Re-arms the weapon and input for one more shot within the same turn. Unlike StartTurn, it
    /// does not count a turn, run relic handlers or touch deck effects.
    /// </summary>
    public void PrepareForExtraShot()
    {
        weaponBehavior.ResetWeapon();

        CanAim = true;

        // 남은 주문서 정리
        scrollCollector.Clear();

        // 유물 발사 중 UI 활성화
        UseGlobalClickHandler(true);
    }

    /// <summary>
    /// On-hit effects are rebuilt before the shot is launched, so Attack, which runs for each hit,
    /// applies the effects prepared for this shot.
    /// </summary>
    public void DeckShoot(AttackEffect effect, Entity target, IPassThroughPattern passThroughStrategy)
    {
        PrepareOnHitEffects();

        var deckConfig = new DeckProjectileConfig
        {
            Owner = this,
            Target = target,
            AttackEffect = effect,
            PassThroughStrategy = passThroughStrategy
        };

        StartCoroutine(weaponBehavior.DeckShoot(deckConfig));
    }

    public void SetBackwardControll(bool isOn)
    {
        reticle.SetBackwardControll(isOn);
    }

    // 주문서 조각 덱 사용
    public void UseDeck(bool isBattle)
    {
        // Keeps the quest record at the highest number of scrolls collected at once. For example,
        // a stored value of 2 with 3 collected scrolls becomes 3.
        if (SingletonPass<GameDataManager>.instance.stageProgressData.expQuestData.getMultipleDeck < scrollCollector.CollectedScrolls.Count)
        {
            SingletonPass<GameDataManager>.instance.stageProgressData.expQuestData.getMultipleDeck = scrollCollector.CollectedScrolls.Count;
        }

        if (BattleSystem != null)
        {
            // Unlocks the achievement only in battle, and only when the collector's total count is
            // at least 11.
            if (ScrollCollector.TotalCollectCount >= 11)
            {
                // 한 턴에 하나의 주문서 조각에 서로 다른 주문서 조각을 4번 이상 합쳤을 때
                SteamAchievements.Unlock(eAchievement.Battle_Using_4);
            }
        }

        StartCoroutine(Cor_UseDeck(isBattle));
    }

    /// <summary>
    /// Consumes usable scrolls one at a time until none remain or _stopAction becomes true. Each
    /// scroll raises scrollUseCounter once, and every effect of that scroll shares the new count.
    /// For example, with the counter at 0, a scroll with two effects at its level produces two
    /// contexts that both carry 1.
    /// </summary>
    private IEnumerator Cor_UseDeck(bool isBattle)
    {
        while (_stopAction != true && scrollCollector.HasUsableScrolls)
        {
            yield return new WaitForSeconds(0.3f);
            scrollCollector.GetFirstCollectedScroll(out CollectedScroll collectedScroll);
            ScrollSO scroll = collectedScroll.scrollSO;
            DeckData deckData = collectedScroll.DeckData;

            scrollUseCounter++;

            foreach (var effect in scroll.GetEffectsByLevel(collectedScroll.EffectiveUpgradeLevel))
            {
                // The stop flag is reset before each effect, so the battle wait below blocks until
                // something sets the flag again after the effect has run.
                ResetStopAction();
                // CurrentlyExecutingDeck is set only while the effect coroutine runs and is
                // cleared right after it finishes.
                SingletonPass<GameDataManager>.instance.CurrentlyExecutingDeck = deckData;

                ScrollUseContext context = new(this, scroll, deckData, effect, scrollUseCounter);

                OnScrollUseCountChanged?.Invoke(context);

                yield return StartCoroutine(effect.Execute(this, scroll));
                EffectExecuted();
                SingletonPass<GameDataManager>.instance.CurrentlyExecutingDeck = null;
                if (isBattle)
                {
                    // 이펙트가 끝나면 카드에 애니메이션이 끝난 후 애니메이션 다 끝나면 어떤 카드가 공격할지 지정
                    yield return new WaitUntil(() => _stopAction.HasValue);
                }

                // A true flag ends the whole coroutine at once, so the current scroll is neither
                // marked as used nor reported through OnUseDeck.
                if (_stopAction == true)
                {
                    yield break;
                }

                yield return new WaitForSeconds(.2f);
            }

            // Combo orbs do not raise OnUseDeck.
            if (!collectedScroll.orbObject.IsComboOrb)
            {
                OnUseDeck?.Invoke();
            }
            // Marking the scroll as used removes it from GetBonusDamage's search.
            collectedScroll.isUsed = true;

            // The next scroll waits until any enemy action has finished.
            yield return new WaitUntil(() => enemyActionTime == false);
        }
    }

    /// <summary>
    /// If the hit kills the player, it returns early, skipping the LastHpDamageTaken update, the
    /// damage event and the camera shake. The camera shakes only when another entity is the
    /// attacker.
    /// </summary>
    public override int TakeDamage(int _damage, Entity attacker = null)
    {
        int dmg = base.TakeDamage(_damage, attacker);
        if (IsDead)
        {
            return dmg;
        }
        LastHpDamageTaken = dmg;
        OnDamageEvent();
        if (attacker != null && attacker != this)
        {
            this.CameraShake();
        }

        return dmg;
    }

    /// <summary>
    /// Relic OnAttack triggers are skipped when the player targets itself. The prepared on-hit
    /// effects run on the target before the base attack resolves.
    /// </summary>
    public override DamageInfo Attack(Entity target, int damage)
    {
        if (target != (Entity)this)
        {
            relicMgr.Trigger(RelicEffectTrigger.OnAttack, target);
        }

        foreach (var effect in _onHitEffectsForCurrentAttack)
        {
            effect.Invoke(target);
        }

        DamageInfo dmg = base.Attack(target, damage);
        didAttackThisTurn = true;
        return dmg;
    }

    /// <summary>
    /// Ignores null or already dead targets, and passes this player as the attacker.
    /// </summary>
    public void DealDamageAsEffect(Entity target, int damage)
    {
        if (target == (Entity)null || target.IsDead)
        {
            return;
        }

        target.TakeDamage(damage, this);
    }

    /// <summary>
    /// A remaining damage of zero or less means the shield absorbed the whole hit, which plays the
    /// block animation.
    /// </summary>
    public override int DamageShield(int damage)
    {
        int remaingDmg = base.DamageShield(damage);
        if(remaingDmg <= 0)
        {
            graphics.OnBlock();
        }
        return remaingDmg;
    }

    // 유저 조각 코스트에 의한 HP 소모, 유물: 외면으로 발동되는 HP 소모는 SelfConsumeHP 사용
    public override void ConsumeHP(int damage, Entity attacker = null)
    {
        base.ConsumeHP(damage, attacker);

        if (damage <= 0)
        {
            return;
        }

        // HP UI 갱신
        OnDamagedHP?.Invoke(Stats);
        HasTakenDamage = true;
    }

    // 효과의 여파로 인해 자신을 HP를 소모
    public void SelfConsumeHP(int damage)
    {
        int finalDamage = RelicMgr.ApplySelfDamageModifier(damage);
        ConsumeHP(finalDamage, this);
    }

    public override int GetModifiedDamage(int baseDamage)
    {
        return relicMgr.ModifyAttack(baseDamage);
    }

    /// <summary>
    /// Relic damage reduction applies only inside a battle. Outside one, the damage is returned
    /// unchanged.
    /// </summary>
    public override int GetModifiedTakeDamage(int damage)
    {
        if(BattleSystem != null)
        {
            damage = relicMgr.ModifyTakeDamage(damage);
        }

        return damage;
    }

    /// <summary>
    /// Returns the extraDamage of the first collected entry that matches this scroll and is not yet
    /// used, or 0 if none matches. For example, with two entries of the same scroll where the first
    /// is used and the second has extraDamage 3, the result is 3.
    /// </summary>
    public int GetBonusDamage(ScrollSO scrollSO)
    {
        int bonusDamage = 0;

        var matchingScrollList = ScrollCollector.CollectedScrolls
            .Where(s => s.scrollSO == scrollSO && s.isUsed == false)
            .ToList();

        var selectedScroll = matchingScrollList.FirstOrDefault();
        if (selectedScroll != null)
        {
            bonusDamage = selectedScroll.extraDamage;
        }

        return bonusDamage;
    }

    /// <summary>
    /// Bonus damage applies only to Common-rarity scrolls, and only while the BasicDamageUpEffect
    /// relic is held. Otherwise the result is 0.
    /// </summary>
    public int GetRelicDamage(ScrollSO scrollSO)
    {
        int bonusDamage = 0;
        if(scrollSO.Rarity == eObjectRarity.Common && RelicMgr.HasRelic<BasicDamageUpEffect>() == true)
        {
            bonusDamage = RelicMgr.GetRelic<BasicDamageUpEffect>().BonusDamage;
        }

        return bonusDamage;
    }

    public override void AddPower(int power)
    {
        base.AddPower(power);

        // The check uses the total after adding, so any addition that brings power to 15 or more
        // unlocks the achievement.
        if (_powerPoint >= 15)
        {
            SteamAchievements.Unlock(eAchievement.Battle_Strength_3);
        }
    }

    public override void AddShield(int shield)
    {
        base.AddShield(shield);

        // The achievement unlocks once the total shield reaches 50 or more.
        if (_shieldPoint >= 50)
        {
            SteamAchievements.Unlock(eAchievement.Battle_Protect_2);
        }
    }

    public override void Heal(Entity target, int heal)
    {
        base.Heal(target, heal);

        OnHeal?.Invoke(target);
    }

    /// <summary>
    /// Sound, death animation and achievement all happen before the base death routine runs.
    /// </summary>
    public override IEnumerator Death()
    {
        AudioController.PlaySound(AudioController.Sounds.playerDeath);

        DeathAnim();

        SteamAchievements.Unlock(eAchievement.Battle_Death_14);

        yield return base.Death();
    }

    public void PerformReflectOrCounterDamage(Entity target, int damage)
    {
        StartCoroutine(DelayedDamageCoroutine(target, damage));
    }

    /// <summary>
    /// Waits about 0.4 seconds plus a frame, with the counter animation in between. The target is
    /// checked again afterwards because it may have died or been destroyed during the delay.
    /// </summary>
    private IEnumerator DelayedDamageCoroutine(Entity target, int damage)
    {
        yield return new WaitForSeconds(0.2f);

        graphics.OnCounterAttack();
        yield return null;

        yield return new WaitForSeconds(0.2f);

        if (target != null && !target.IsDead)
        {
            target.TakeDamage(damage, this);
        }
    }

    #region Aiming System

    public void OnStartAiming(float aimThreshold, float powerThreshold)
    {
        graphics.SetupAiming(aimThreshold, powerThreshold);

        weaponBehavior.StartAiming();
    }

    /// <summary>
    /// Aiming state changes only on crossing the shootable-power limit, so OnAiming and the start
    /// or idle animations fire once per crossing. While the power stays shootable, the aim
    /// animation updates on every call.
    /// </summary>
    public void OnUpdateAiming(float dragPower = 1)
    {
        if (weaponBehavior.IsShootablePower(dragPower) == true)
        {
            if (IsAiming == false)
            {
                IsAiming = true;
                OnAiming?.Invoke(true);
                StartAimingAnim();

                weaponBehavior.StartShootableAiming();
                SingletonPass<GameDataManager>.instance.DescManager.SetHideDescription(true);
            }

            UpdateAimingAnim(dragPower);
        }
        else
        {
            if (IsAiming == true)
            {
                IsAiming = false;

                OnAiming?.Invoke(false);
                IdleAnim(); // 조준 해제 시 대기 상태로만 돌아감
            }
        }
    }

    /// <summary>
    /// CanAim turns false here, which blocks further aiming until StartTurn or PrepareForExtraShot.
    /// OnProjectileLaunched fires before the weapon receives the release.
    /// </summary>
    private void OnReleaseAiming(float angleZ, float dragPower)
    {
        CanAim = false;
        OnAiming?.Invoke(false);

        UseGlobalClickHandler(false);
        expectedPathLine.Inactive();
        ReleaseAnim();

        OnProjectileLaunched?.Invoke();

        weaponBehavior.ReleaseAiming(angleZ, dragPower);

        SingletonPass<GameDataManager>.instance.DescManager.SetHideDescription(false);
    }

    /// <summary>
    /// Unlike release, cancelling leaves CanAim true and re-enables dragging, so the player can aim
    /// again in the same turn.
    /// </summary>
    private void OnCanceledAiming()
    {
        OnAiming?.Invoke(false);
        expectedPathLine.Inactive();

        weaponBehavior.CancelAiming();
        UseGlobalClickHandler(true);
        IdleAnim();

        SingletonPass<GameDataManager>.instance.DescManager.SetHideDescription(false);
    }

    /// <summary>
    /// Runs right after OnUpdateAiming on every drag update. It hides the line when the power is
    /// weak or skips drawing entirely when the path view is turned off.
    /// </summary>
    private void DrawExpectedLine(float power)
    {
        if (IsViewExpectedPathLine == false)
            return;

        if (weaponBehavior.IsWeakPower(power))
        {
            expectedPathLine.Inactive();
            return;
        }

        expectedPathLine.Draw(weaponBehavior.MaxCollisions);
    }
    #endregion

    private void UseGlobalClickHandler(bool use, bool immediatelyActiveDragAnim = false)
    {
        globalClickHandler.SetActiveDrag(use, immediatelyActiveDragAnim);
    }

    public void StartAutoAiming()
    {
        globalClickHandler.AutoAiming();
    }

    /// <summary>
    /// Rebuilds the on-hit list for each shot. The poison amount is computed once here, after relic
    /// modification, and captured by the callback, so later changes to the state manager do not
    /// alter this shot.
    /// </summary>
    private void PrepareOnHitEffects()
    {
        _onHitEffectsForCurrentAttack.Clear();

        if (statusMgr.HasBuffType(eBuffType.PoisonOnNextAttack))
        {
            int poisonValue = playerStateManager.PoisonOnAttackValue;
            poisonValue = relicMgr.ModifyDebuffValue(eDebuffType.Poison, poisonValue);

            _onHitEffectsForCurrentAttack.Add((hitTarget =>
            {
                hitTarget.ApplyPoisonDamage(poisonValue);
            }));

            statusMgr.OnEffectActive(eStatusType.Buff, 18);
        }
    }

    #region Anims

    /// <summary>
    /// Callbacks that Attack invokes on each target. PrepareOnHitEffects fills this list.
    /// </summary>
    List<Action<Entity>> _onHitEffectsForCurrentAttack = new();

    /// <summary>
    /// The animation helpers do nothing until SetCharacter has created the graphics.
    /// </summary>
    public void IdleAnim()
    {
        if(graphics != null)
            graphics.OnIdle();
    }

    public void StartAimingAnim()
    {
        if (graphics != null)
            graphics.OnStartAiming();
    }

    public void UpdateAimingAnim(float power)
    {
        if (graphics != null)
            graphics.OnUpdateAiming(power);
    }

    public void ReleaseAnim()
    {
        if (graphics != null)
            graphics.OnRelease();
    }

    public void SuccessAnim()
    {
        if (graphics != null)
            graphics.OnSuccess();
    }

    public void DeathAnim()
    {
        if (graphics != null)
        {
            graphics.OnDeath();
        }
    }
    #endregion

    #region  Language
    protected override void OnLanguageChanged()
    {
        GetEntityDesc();
    }

    /// <summary>
    /// Name and description are looked up only once a character is set. The max-collision text
    /// always reads the weapon, so SetWeapon must have run first. For example, a title T with
    /// MaxCollisions 3 gives " (T : 3)".
    /// </summary>
    protected override void GetEntityDesc()
    {
        if (characterSO != null)
        {
            _playerName = I2.Loc.LocalizationManager.GetTranslation("CharacterSO/PlayerCharacter_Name_" + characterSO.CodeName);
            _playerDesc = I2.Loc.LocalizationManager.GetTranslation("CharacterSO/PlayerCharacter_Desc_" + characterSO.CodeName);
        }

        _maxCollisionTitle = I2.Loc.LocalizationManager.GetTranslation("CharacterSO/PlayerCharacter_MaxCollisionTitle");
        _maxCollisionTxt = string.Format(" ({0} : {1})", _maxCollisionTitle, weaponBehavior.WeaponData.MaxCollisions);
    }

    /// <summary>
    /// The player entry is added first, before the base class adds its own items.
    /// </summary>
    protected override void SetDescItemList()
    {
        _descList.Clear();

        _descList.Add(new Description(_playerName, _playerDesc + _maxCollisionTxt));

        base.SetDescItemList();
    }
    #endregion

    public override void ShowEntity(bool showCharacter, float fadeTime = 0)
    {
        base.ShowEntity(showCharacter, fadeTime);
        
        graphics.ShowGraphics(showCharacter, fadeTime);
    }

    public bool IsBattleContext()
    {
        return BattleSystem != null;
    }
}

/// <summary>
/// An immutable snapshot of one effect execution, passed to OnScrollUseCountChanged listeners.
/// </summary>
public class ScrollUseContext
{
    public Player User { get; }
    public ScrollSO ScrollSO { get; }
    public DeckData DeckData { get; }
    public BaseDeckEffect Effect { get; }

    public int CurrentUseCount { get; }
    public ScrollUseContext(Player user, ScrollSO scrollSO, DeckData deckData, BaseDeckEffect effect, int currentUseCount)
    {
        User = user;
        ScrollSO = scrollSO;
        DeckData = deckData;
        Effect = effect;
        CurrentUseCount = currentUseCount;
    }
}
