/*
 * Runs a boss ability that floods the scroll area in four steps and then spawns swirl
 * obstructions. Each flooding turn queues a shield pattern of 7 to 11 plus the flooding ability.
 * After the fourth flood, Cor_RageMode plays a timed sprite flicker, unlocks an achievement and
 * adds 5 power. When _abilityCount is not 4, each planning call picks flooding with 1-in-5 odds
 * and swirl otherwise. _abilityIndex records which one was planned, so that AbilityDivision and
 * OnLocalize act on it.
 */
using System.Collections;
using DG.Tweening;
using I2.Loc;
using Sirenix.OdinInspector;
using UnityEngine;

public class SubmergedRiverGiantAbility : EnemyAbilityBase
{
    [SerializeField] private SpawnableSO _swirlObstructionSO;
    [SerializeField] private BuffIcon _floodingIcon;
    [SerializeField] private BuffIcon _swirlIcon;
    [SerializeField] private ParticleSystem _rageEff;
    [SerializeField] private ParticleSystem _rageDone;
    [SerializeField] private AudioClip _rageSnd;
    [SerializeField] private AudioClip _rage2Snd;
    [SerializeField] private AudioClip _rageDoneSnd;
    private DescInfo _floodingDescInfo;
    private DescInfo _swirlDescInfo;
    
    private Pattern _pattern = new();
    private Pattern _shieldPattern = new();
    
    /// <summary>
    /// Floods remaining, starting at 4. When it reaches 0, rage mode starts.
    /// </summary>
    private int _abilityCount = 4;
    /// <summary>
    /// Set to 0 when flooding was planned and 1 for swirl.
    /// </summary>
    private int _abilityIndex;
    private int _ascensionAddPower = 5;

    private void OnEnable()
    {
        LocalizationManager.OnLocalizeEvent += OnLocalize;
    }

    private void OnDisable()
    {
        LocalizationManager.OnLocalizeEvent -= OnLocalize;
    }

    public override void SetAbility()
    {
        _isAlwaysFirstAbility = true;
        
        _pattern.patternName = EnemyPattern.Ability;
        _shieldPattern.patternName = EnemyPattern.Shield;
        _shieldPattern.minValue = 7;
        // Random.Range with an int maximum is exclusive, so adding 1 later gives values 7 to 11
        // inclusive.
        _shieldPattern.maxValue = 11;
        
        _selfEnemy.OnAbilityHandler += AbilityDivision;
        _selfEnemy.OnDeadHandler += () =>
        {
            SteamAchievements.Unlock(eAchievement.BossBattle_Giant_1);
        };

        _floodingDescInfo = new DescInfo
        {
            Type = eAbilityType.Flooding
        };
        
        _swirlDescInfo = new DescInfo
        {
            Type = eAbilityType.Swirl
        };
    }

    public override bool SetPatternAbility(bool hidePattern)
    {
        if (_abilityCount == 4)
        {
            SetFloodingAbility(hidePattern);
        }
        else
        {
            // Random.Range(0, 5) yields 0 to 4, so flooding is chosen with probability 1/5.
            if (Random.Range(0, 5) == 0)
            {
                SetFloodingAbility(hidePattern);
            }
            else
            {
                SetSwirlAbility();
                // The swirl path adds no icons here; it only sets the base description and icon
                // and returns false. Flooding queues its own icons and returns true.
                return false;
            }
        }

        return true;
    }

    private void SetFloodingAbility(bool hidePattern)
    {
        UpdateFloodingText();
        _shieldPattern.value = Random.Range(_shieldPattern.minValue, _shieldPattern.maxValue + 1);
        // The shield pattern is queued before the ability pattern, in the same order as the icons
        // below.
        _selfEnemy.AbilityPatternSetup(_shieldPattern);

        _abilityIndex = 0;
        _selfEnemy.AbilityPatternSetup(_pattern);

        if (hidePattern)
        {
            _selfEnemy.ActionIconList.Add(EnemyActionManager.instance.ShowUnknownItem(_selfEnemy.PatternParent));
            _selfEnemy.ActionIconList.Add(EnemyActionManager.instance.ShowUnknownItem(_selfEnemy.PatternParent));
        }
        else
        {
            _selfEnemy.ActionIconList.Add(EnemyActionManager.instance.ShowShieldItem(_selfEnemy.PatternParent, _selfEnemy.ComputeShield(_shieldPattern.value)));
            _selfEnemy.ActionIconList.Add(EnemyActionManager.instance.ShowAbilityItem(_selfEnemy.PatternParent, 0, _floodingDescInfo, _floodingIcon, false));
        }
    }

    private void SetSwirlAbility()
    {
        UpdateSwirlText();
        _abilityIndex = 1;
        _descInfo = _swirlDescInfo;
        _Icon = _swirlIcon;
    }

    private void AbilityDivision()
    {
        if (_abilityIndex == 0)
        {
            _selfEnemy.SpriteController.SetSkillIndex(1);
            _selfEnemy.EntityAnimator.SetBool(_selfEnemy.SkillAnimBool, true);
            _selfEnemy.SkillDelayCoroutine(0.6f);
            FillWater();
        }
        else
        {
            // Skill sprite 4 is used once _abilityCount is 0, and 2 otherwise.
            if (_abilityCount == 0)
            {
                _selfEnemy.SpriteController.SetSkillIndex(4);
            }
            else
            {
                _selfEnemy.SpriteController.SetSkillIndex(2);
            }
            
            _selfEnemy.EntityAnimator.SetBool(_selfEnemy.SkillAnimBool, true);
            _selfEnemy.SkillDelayCoroutine(0.5f);
            AudioController.PlaySound(_selfEnemy.EnemySO.SkillSoundList[1]);
            CreateSwirl();
        }
    }

    private void FillWater()
    {
        _abilityCount--;
        // The fill amount grows with each flood: 0.1, 0.2, 0.3, then 0.4 after the fourth.
        ScrollSpawner.instance.FillWater((4 - _abilityCount) * 0.1f);

        // After the last flood the planned ability becomes swirl and rage mode begins.
        if (_abilityCount == 0)
        {
            _isAlwaysFirstAbility = false;
            SetSwirlAbility();
            StartCoroutine(Cor_RageMode());
        }
    }
    
    private void CreateSwirl()
    {
        // Each swirl spawns one obstruction built from the configured SpawnableSO.
        var spawnInfo = new SpawnObjectInfo(new DeckData(_swirlObstructionSO, 0, null), 0);
        ScrollSpawner.instance.Spawn(spawnInfo);
    }

    protected override void OnLocalize()
    {
        if (_abilityIndex == 0)
        {
            UpdateFloodingText();
        }
        else
        {
            UpdateSwirlText();
        }

        if (_selfEnemy != null)
        {
            _selfEnemy.ComputeState();
        }
    }

    private void UpdateFloodingText()
    {
        string keyword = LocalizationManager.GetTranslation("PatternNameDesc/Keyword_Flooded");
        string actionDescription = LocalizationManager.GetTranslation("PatternInfoDesc/Action_WaterArea");

        _floodingDescInfo.Title = keyword;
        _floodingDescInfo.Description = actionDescription;
        _descInfo = _floodingDescInfo;
    }

    private void UpdateSwirlText()
    {
        string keyword = LocalizationManager.GetTranslation("PatternNameDesc/Keyword_Whirlpool");
        string actionDescription = LocalizationManager.GetTranslation("PatternInfoDesc/Action_Whirlpool");

        _swirlDescInfo.Title = keyword;
        _swirlDescInfo.Description = actionDescription;
        _descInfo = _swirlDescInfo;
    }

    private IEnumerator Cor_RageMode()
    {
        // enemyActionTime stays set for the whole rage sequence and is cleared only at its end.
        _selfEnemy.enemyActionTime = true;
        
        yield return null;
        
        _selfEnemy.SpriteController.SetIdleIndex(1);
        // The shake starts only after the animator is back in the Enemy_Idle state.
        yield return new WaitUntil(() => _selfEnemy.EntityAnimator.GetCurrentAnimatorStateInfo(0).IsName("Enemy_Idle"));
        
        Camera.main.DOShakePosition(3.2f, 0.1f, 10, 90f, false, ShakeRandomnessMode.Harmonic);
        _rageEff.Play();
        AudioController.PlaySound(_rageSnd);
        AudioController.PlaySound(_rage2Snd);

        
        var count = 0;
        var index = 0;
        
        var sec = 0.6f;
        // Runs 14 flickers alternating idle sprites 1 and 2, each wait 0.8 times the last: 0.6,
        // 0.48, 0.384 and so on. They total about 2.87 seconds, inside the 3.2-second camera
        // shake.
        while (count < 14)
        {
            if (index == 0 || index == 2)
            {
                index = 1;
            }
            else
            {
                index = 2;
            }

            _selfEnemy.SpriteController.SetIdleIndex(index);
            _selfEnemy.SpriteController.IdleSprite();
            
            yield return new WaitForSeconds(sec);
            sec *= 0.8f;
            count++;
        }
        
        _rageEff.Stop();
        _rageDone.Play();
        AudioController.PlaySound(_rageDoneSnd);
        
        _selfEnemy.SpriteController.SetIdleIndex(3);
        // Idle and attack sprites both move to index 3 from here on.
        _selfEnemy.attackSpriteIndex = 3;

        SteamAchievements.Unlock(eAchievement.BossAbilities_Giant_1);
        
        yield return new WaitForSeconds(1);
        
        // The 5 power is added one second after the finish effect, before actions are released.
        _selfEnemy.AddPower(_ascensionAddPower);
        
        _selfEnemy.enemyActionTime = false;
    }
}
