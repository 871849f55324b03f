/*
 * Runs a witch boss's four patterns, chosen at random each turn; the same index drives the pattern
 * icons, the localized descriptions and the action taken when the enemy's ability event fires.
 * Pattern 0 fires an arrow at a random spawned item, then the boss plays its collected scrolls one
 * by one. Pattern 1 spawns sorrow-and-joy objects, and pattern 2 grants one Evasion stack before a
 * shot. Pattern 3 counts up damage for each enemy object on the board, hits the player with it,
 * then shoots. Coroutines keep _selfEnemy.enemyActionTime set while an action plays out.
 */
using I2.Loc;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SawToothedWitchAbility : EnemyAbilityBase
{
    [SerializeField] BaseWeaponData enemyWeapon;
    [SerializeField] DragProjectile arrowObj;
    [SerializeField] SpawnableSO sorrowAndJoySO;
    [SerializeField] BuffIcon sorrowfulShotIcon;
    [SerializeField] ParticleSystem sorrowfulShotEff;
    [SerializeField] AudioClip shotReadySnd;
    [SerializeField] AudioClip shotSnd;
    [SerializeField] BuffIcon sorrowAndJoyIcon;
    [SerializeField] AudioClip sorrowAndJoySnd;
    [SerializeField] BuffIcon evasionIcon;
    [SerializeField] BuffIcon vengefulShotIcon;
    [SerializeField] ParticleSystem vengefulShotUpEff;
    [SerializeField] AudioClip vengefulShotUpSnd;
    [SerializeField] GameObject vengefulShotScrollUpEff;

    private DescInfo sorrowfulShotDescInfo;
    private DescInfo sorrowAndJoyDescInfo;
    private DescInfo evasionDescInfo;
    private DescInfo vengefulShotDescInfo;
    /// <summary>
    /// Number of objects pattern 1 spawns; it is also formatted into that pattern's description.
    /// </summary>
    private int sorrowAndJoySpawnCount = 4;
    /// <summary>
    /// Damage per enemy object for pattern 3; for example, three enemy objects on the board give 3
    /// × 3 = 9.
    /// </summary>
    private int vengefulShotDamage = 3;
    private int patternIndex;
    /// <summary>
    /// True while the arrow is in flight; the projectile's destroyed event clears it, which
    /// releases Cor_SorrowfulShot.
    /// </summary>
    private bool isShot;
    /// <summary>
    /// Picks which half of a two-part pattern runs; SetPatternAbility resets it, and Evasion or the
    /// vengeful hit clears it.
    /// </summary>
    private bool isFirstAbility = true;
    /// <summary>
    /// The last two pattern picks, oldest first.
    /// </summary>
    private List<int> patternPreList = new List<int>();

    public override void SetAbility()
    {
        _isAlwaysFirstAbility = true;
        _isSelectPattern = true;
        _selfEnemy.OnAbilityHandler += AbilityDivision;
        // Each builder also overwrites the base _descInfo and _Icon, so after these calls they
        // hold the vengeful shot info until the next update.
        UpdateSorrowfulShot();
        UpdateSorrowAndJoy();
        UpdateEvasion();
        UpdateVengefulShot();
    }

    public override bool SetPatternAbility(bool hidePattern)
    {

        isFirstAbility = true;
        // Scrolls collected in the previous turn are dropped before the new pattern is picked.
        _selfEnemy.ScrollCollector.Clear();
        int spawnCount = 0;
        // Pattern 3 needs enemy objects to count, so the exclusive upper bound is 4 only while at
        // least one exists and 3 otherwise.
        if (ScrollSpawner.instance.SpawnedEnemyObs.Count != 0)
        {
            spawnCount = 4;
        }
        else
        {
            spawnCount = 3;
        }

        patternIndex = Random.Range(0, spawnCount);

        // With history [1, 1], a new pick of 1 is rerolled until it differs, so no pattern appears
        // three times running; the list then shifts to keep two entries.
        if (patternPreList.Count == 2)
        {
            if (patternPreList[0] == patternPreList[1])
            {
                while (patternPreList.Contains(patternIndex))
                {
                    patternIndex = Random.Range(0, spawnCount);
                }
            }
            patternPreList.Add(patternIndex);
            patternPreList.RemoveAt(0);
        }
        else
        {
            patternPreList.Add(patternIndex);
        }

        // Two ability pattern entries and two icons are set up: the first icon is the opening half
        // and the second is the sorrowful shot that follows.
        if (patternIndex == 2)
        {
            Pattern pattern = new Pattern();
            pattern.value = 0;
            pattern.patternName = EnemyPattern.Ability;
            _selfEnemy.AbilityPatternSetup(pattern);
            _selfEnemy.AbilityPatternSetup(pattern);
            _selfEnemy.ActionIconList.Add(EnemyActionManager.instance.ShowAbilityItem(_selfEnemy.PatternParent, 0, evasionDescInfo, evasionIcon));
            _selfEnemy.ActionIconList.Add(EnemyActionManager.instance.ShowAbilityItem(_selfEnemy.PatternParent, 0, sorrowfulShotDescInfo, sorrowfulShotIcon));
            UpdateDescriptionText();
            return true;
        }
        if (patternIndex == 3)
        {
            Pattern pattern = new Pattern();
            pattern.value = 0;
            pattern.patternName = EnemyPattern.Ability;
            _selfEnemy.AbilityPatternSetup(pattern);
            _selfEnemy.AbilityPatternSetup(pattern);
            _selfEnemy.ActionIconList.Add(EnemyActionManager.instance.ShowAbilityItem(_selfEnemy.PatternParent, 0, vengefulShotDescInfo, vengefulShotIcon));
            _selfEnemy.ActionIconList.Add(EnemyActionManager.instance.ShowAbilityItem(_selfEnemy.PatternParent, 0, sorrowfulShotDescInfo, sorrowfulShotIcon));
            UpdateDescriptionText();
            // Every pattern event now runs the damage count-up until Cor_VengefulShot unsubscribes
            // it.
            _selfEnemy.OnPatternHandler += VengefulShotCount;
            return true;
        }
        // Patterns 0 and 1 return false and set nothing up here.
        return false;
    }
    public override int SelectPatternIndex()
    {
        UpdateDescriptionText();
        return patternIndex;
    }

    private void AbilityDivision()
    {
        switch (patternIndex)
        {
            case 0:
                SorrowfulShot();
                break;
            case 1:
                _selfEnemy.CameraShake();
                AudioController.PlaySound(sorrowAndJoySnd);
                _selfEnemy.SpriteController.SetSkillIndex(3);
                _selfEnemy.EntityAnimator.SetBool(_selfEnemy.SkillAnimBool, true);
                _selfEnemy.SkillDelayCoroutine(0.5f);
                SorrowAndJoy();
                break;
            case 2:
                // The first call of a two-part pattern runs its opening half, which clears
                // isFirstAbility, so a later call runs the shot.
                if (isFirstAbility)
                {
                    Evasion();
                }
                else
                {
                    SorrowfulShot();
                }
                break;
            case 3:
                if (isFirstAbility)
                {
                    VengefulShot();
                }
                else
                {
                    SorrowfulShot();
                }
                break;
        }
    }

    private void SorrowfulShot()
    {
        // The action flag set here is cleared at the end of Cor_UseDeck.
        _selfEnemy.enemyActionTime = true;
        _selfEnemy.SpriteController.SetSkillIndex(1);
        _selfEnemy.EntityAnimator.SetBool(_selfEnemy.SkillAnimBool, true);
        _selfEnemy.SkillDelayCoroutine(2f);
        AudioController.PlaySound(shotReadySnd);
        StartCoroutine(Cor_SorrowfulShot());
    }

    private IEnumerator Cor_SorrowfulShot()
    {
        yield return new WaitForSeconds(1.5f);
        sorrowfulShotEff.Play();
        AudioController.PlaySound(shotSnd);
        _selfEnemy.SpriteController.SetSkillIndex(2);
        _selfEnemy.EntityAnimator.SetBool(_selfEnemy.SkillAnimBool, true);
        _selfEnemy.SkillDelayCoroutine(2f);
        shot();
        // The steps run in a fixed order: the arrow is gone, the combo is cleared, and the
        // collected scrolls settle and are sorted before the deck is used.
        yield return new WaitUntil(() => !isShot);
        _battleSystem.ClearCombo();
        yield return new WaitUntil(() => _selfEnemy.ScrollCollector.IsFinishedDeckMove);
        _selfEnemy.ScrollCollector.SortCollectedScrolls();
        yield return new WaitForSeconds(1f);
        _battleSystem.ScrollSpawner.NotifyDeckStateChanged();
        // Cor_UseDeck is started, not yielded, so this coroutine waits alongside it until no
        // usable scrolls remain and both sides' action flags drop.
        StartCoroutine(Cor_UseDeck());
        yield return new WaitUntil(() => !_selfEnemy.ScrollCollector.HasUsableScrolls);
        yield return new WaitUntil(() => !_battleSystem.Player.enemyActionTime);
        yield return new WaitUntil(() => !_selfEnemy.enemyActionTime);
        yield return new WaitForSeconds(1f);
    }

    private void shot()
    {
        isShot = true;
        var projectile = Instantiate(arrowObj, _selfEnemy.EffectTrs.position, SetAngle());
        var go = projectile.gameObject;
        if (projectile == null)
        {
            Debug.LogError("Instantiated object is missing BaseProjectile component.");
            Destroy(go);
            isShot = false;
            return;
        }

        // Clearing isShot when the arrow is destroyed is what lets Cor_SorrowfulShot move past its
        // wait.
        projectile.OnProjectileDestroyed += (sender) =>
        {
            isShot = false;
        };
        projectile.DefaultDragEffectSet = enemyWeapon.GetDefaultDragEffectSet(0);
        projectile.Initialise(_selfEnemy, 0, 1f, enemyWeapon);
        projectile.Shoot(20);
    }

    private Quaternion SetAngle()
    {
        // With nothing spawned, the arrow uses a fixed 150° angle.
        if(ScrollSpawner.instance.SpawnedList.Count == 0)
        {
            return Quaternion.Euler(0, 0, 150);
        }
        // Aims at a random spawned item: Atan2 gives the direction's angle from the x axis in
        // radians, converted to degrees for a z rotation; a target offset of (−1, 1) gives 135°.
        Vector2 dir = ScrollSpawner.instance.SpawnedList[Random.Range(0, ScrollSpawner.instance.SpawnedList.Count)].CurrentItem.transform.position 
            - _selfEnemy.EffectTrs.position;
        float angle = Mathf.Atan2(dir.y, dir.x);
        angle *= Mathf.Rad2Deg;
        return Quaternion.Euler(0, 0, angle);
    }

    private void SorrowAndJoy()
    {
        int spawnCount = sorrowAndJoySpawnCount;
        for (int i = 0; i < spawnCount; i++)
        {
            SpawnObjectInfo _enemyObjInfo = new SpawnObjectInfo(new DeckData(sorrowAndJoySO), 0);
            ScrollSpawner.instance.Spawn(_enemyObjInfo);
        }
    }

    private void Evasion()
    {
        // Adds one stack of Avoidance; clearing isFirstAbility sends the next call of this pattern
        // to the shot.
        _selfEnemy.StatusMgr.AddBuff(_selfEnemy.StatusMgr.GetBuffBaseForType(eBuffType.Avoidance),
                                     1,
                                     null);
        isFirstAbility = false;
    }

    private void VengefulShot()
    {
        _selfEnemy.enemyActionTime = true;
        StartCoroutine(Cor_VengefulShot());
    }

    private void VengefulShotCount()
    {
        _selfEnemy.enemyActionTime = true;
        StartCoroutine(Cor_VengefulShotCount());
    }

    /// <summary>
    /// For every enemy object on the board, it plays an effect and raises a running total by
    /// vengefulShotDamage, showing the adjusted value on the first action icon; three objects give
    /// raw totals of 3, 6, then 9.
    /// </summary>
    private IEnumerator Cor_VengefulShotCount()
    {
        int damage = 0;
        foreach (var scroll in ScrollSpawner.instance.SpawnedEnemyObs)
        {
            AudioController.PlaySound(vengefulShotUpSnd);
            PlayEffect(vengefulShotScrollUpEff, scroll.transform);
            _selfEnemy.SpriteController.SetSkillIndex(4);
            _selfEnemy.EntityAnimator.SetBool(_selfEnemy.SkillAnimBool, true);
            _selfEnemy.SkillDelayCoroutine(0.5f);
            damage += vengefulShotDamage;
            // The first action icon is the vengeful shot icon added in SetPatternAbility.
            var iconItem = _selfEnemy.ActionIconList[0];
            AbilityComputeState(iconItem, damage);
            yield return new WaitForSeconds(0.5f);
        }
        _selfEnemy.enemyActionTime = false;
    }

    private IEnumerator Cor_VengefulShot()
    {
        yield return new WaitForSeconds(1f);
        _selfEnemy.SpriteController.SetSkillIndex(0);
        _selfEnemy.EntityAnimator.SetBool(_selfEnemy.SkillAnimBool, true);
        _selfEnemy.SkillDelayCoroutine(0.5f);
        // Damage is recomputed from the enemy object count at attack time, not taken from the
        // count-up.
        _selfEnemy.Attack(_battleSystem.Player, vengefulShotDamage * ScrollSpawner.instance.SpawnedEnemyObs.Count);
        isFirstAbility = false;
        // Unsubscribing stops the count-up from running on later pattern events.
        _selfEnemy.OnPatternHandler -= VengefulShotCount;
        yield return new WaitForSeconds(0.5f);
        _selfEnemy.enemyActionTime = false;
    }

    private void AbilityComputeState(UIEntityBuffItem item, int damage)
    {
        // EnemyComputeDamage turns the raw total into the shown value; UpdateVengefulShot points
        // _descInfo back at the vengeful info, so the icon gets matching text.
        int value = _selfEnemy.EnemyComputeDamage(damage);
        UpdateVengefulShot();
        item.SetBuffValueText(value);
        item.SetDescInfo(_descInfo);
    }
    private IEnumerator Cor_UseDeck()
    {
        _selfEnemy.SpriteController.SetSkillIndex(0);
        // HasStopAction is compared with != true, so both false and no value keep the loop going;
        // the loop also ends once every collected scroll is used.
        while (_selfEnemy.HasStopAction != true && _selfEnemy.ScrollCollector.CollectedScrolls.Any(x => !x.isUsed))
        {
            yield return new WaitForSeconds(0.3f);

            // Each pass takes the first collected scroll and runs its effects for its effective
            // upgrade level, one after another.
            _selfEnemy.ScrollCollector.GetFirstCollectedScroll(out CollectedScroll collectedScroll);
            ScrollSO scrollSO = collectedScroll.scrollSO;
            DeckData deckData = collectedScroll.DeckData;

            foreach (BaseDeckEffect effect in scrollSO.GetEffectsByLevel(collectedScroll.EffectiveUpgradeLevel))
            {
                _selfEnemy.ResetStopAction();
                // CurrentlyExecutingDeck is set only while one effect runs and is cleared right
                // after it.
                SingletonPass<GameDataManager>.instance.CurrentlyExecutingDeck = deckData;

                yield return StartCoroutine(effect.Execute(_selfEnemy, scrollSO, 1f));

                _selfEnemy.EffectExecuted();
                SingletonPass<GameDataManager>.instance.CurrentlyExecutingDeck = null;

                // After each effect, it waits until HasStopAction has a value; true ends deck use
                // at once and skips the remaining effects and scrolls.
                yield return new WaitUntil(() => _selfEnemy.HasStopAction != null);
                if (_selfEnemy.HasStopAction == true)
                {
                    yield break;
                }

                yield return new WaitForSeconds(0.2f);
            }

            // The scroll is marked used only after all its effects have run, which is what
            // eventually ends the outer loop.
            collectedScroll.isUsed = true;
            yield return new WaitUntil(() => !_battleSystem.Player.enemyActionTime);
        }

        _selfEnemy.enemyActionTime = false;
    }

    private void UpdateSorrowfulShot()
    {
        string title = LocalizationManager.GetTranslation("PatternNameDesc/Keyword_Shot");
        string description = LocalizationManager.GetTranslation("PatternInfoDesc/Action_Shot");
        sorrowfulShotDescInfo = new DescInfo
        {
            Title = title,
            Description = description,
            Type = eAbilityType.SorrowfulShot,
        };
        // Patterns 2 and 3 show the shot as their second icon, so its info goes into the secondary
        // slots; for 0 and 1 it fills the primary ones.
        if (patternIndex > 1)
        {
            _descInfoSec = sorrowfulShotDescInfo;
            _IconSec = sorrowfulShotIcon;
        }
        else
        {
            _descInfo = sorrowfulShotDescInfo;
            _Icon = sorrowfulShotIcon;
        }
    }

    private void UpdateSorrowAndJoy()
    {
        string title = LocalizationManager.GetTranslation("PatternNameDesc/Keyword_SorrowAndJoy");
        string description = LocalizationManager.GetTranslation("PatternInfoDesc/Action_SorrowAndJoy");
        // The placeholder gets the spawn count, 4 by default.
        description = string.Format(description, sorrowAndJoySpawnCount);
        sorrowAndJoyDescInfo = new DescInfo
        {
            Title = title,
            Description = description,
            Type = eAbilityType.SorrowAndJoy,
        };
        _descInfo = sorrowAndJoyDescInfo;
        _Icon = sorrowAndJoyIcon;
    }

    

    private void UpdateEvasion()
    {
        string title = LocalizationManager.GetTranslation("PatternNameDesc/Keyword_Evasion");
        string description = LocalizationManager.GetTranslation("PatternInfoDesc/Buff_Evasion");
        // The Evasion text is formatted with 1, matching the single stack Evasion adds.
        description = string.Format(description, 1);
        evasionDescInfo = new DescInfo
        {
            Title = title,
            Description = description,
            Type = eBuffType.Avoidance,
        };
        _descInfo = evasionDescInfo;
        _Icon = evasionIcon;
    }

    private void UpdateVengefulShot()
    {
        string title = LocalizationManager.GetTranslation("PatternNameDesc/Keyword_Vengeful");
        string description = LocalizationManager.GetTranslation("PatternInfoDesc/Action_Vengeful");
        description = string.Format(description, vengefulShotDamage);
        vengefulShotDescInfo = new DescInfo
        {
            Title = title,
            Description = description,
            Type = eAbilityType.VengefulShot,
        };
        _descInfo = vengefulShotDescInfo;
        _Icon = vengefulShotIcon;
    }

    /// <summary>
    /// Rebuilds the texts for the current pattern; for two-part patterns, the opening half fills
    /// the primary slots first and the shot then fills the secondary ones.
    /// </summary>
    protected override void UpdateDescriptionText()
    {
        switch (patternIndex)
        {
            case 0:
                UpdateSorrowfulShot();
                break;
            case 1:
                UpdateSorrowAndJoy();
                break;
            case 2:
                UpdateEvasion();
                UpdateSorrowfulShot();
                break;
            case 3:
                UpdateVengefulShot();
                UpdateSorrowfulShot();
                break;
        }
    }
}
