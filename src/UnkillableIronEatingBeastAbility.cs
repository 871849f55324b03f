/*
 * Enemy ability with pattern indices 0 and 1. Iron Smash (0) attacks the player for a base amount
 * that grows each time the player gains shield before it lands. Hard Scales (1) grants a
 * turn-counted buff that lowers each incoming hit. SelectPatternIndex picks and prepares the next
 * intent. For index 0 this includes hooking IronSmashIncrease to the player's shield event.
 * AbilityBranch, attached to the enemy's ability event in SetAbility, carries the intent out. The
 * Hard Scales buff is a UIEntityBuffItem whose displayed value is its remaining turn count. That
 * count drops at each enemy turn start through HardScalesTurnDown, and the buff is removed when it
 * runs out.
 */
using UnityEngine;
using Lean.Pool;
using System.Collections.Generic;
public class UnkillableIronEatingBeastAbility : EnemyAbilityBase
{
    [SerializeField] private BuffIcon ironSmashIcon;
    [SerializeField] private ParticleSystem ironSmashEff;
    [SerializeField] private AudioClip ironSmashSnd;
    
    /// <summary>
    /// Iron Smash deals ironSmashDamage plus ironSmashIncrease per shield gain counted since the
    /// pattern was chosen.
    /// </summary>
    private int ironSmashDamage = 13;
    private int ironSmashIncrease = 5;

    [SerializeField] private BuffIcon hardScalesIcon;
    [SerializeField] private ParticleSystem hardScaleEff;
    [SerializeField] private AudioClip hardScaleSnd;
    
    /// <summary>
    /// Turns added per cast, and the flat reduction applied to each hit while the buff item exists.
    /// </summary>
    private int hardScalesTurn = 2;
    private int hardScalesDecrease = 3;
    
    private DescInfo ironSmashDescInfo;
    private DescInfo hardScalesDescInfo;
    private DescInfo hardScalesBuffDescInfo;
    /// <summary>
    /// Non-null exactly while the buff is active. TakeDamageCompute and the turn countdown both key
    /// on it.
    /// </summary>
    private UIEntityBuffItem hardScalesBuffItem;

    private int ironSmashCount;
    
    /// <summary>
    /// Written by SelectPatternIndex and read by AbilityBranch, AbilityComputeState and
    /// UpdateDescriptionText, so those methods act on the last chosen pattern.
    /// </summary>
    private int patternIndex;
    /// <summary>
    /// Holds at most the last two chosen indices, oldest first.
    /// </summary>
    private List<int> patternPreList = new List<int>();
    
    
    public override void SetAbility()
    {
        _isSelectPattern = true;
        _selfEnemy.OnAbilityHandler += AbilityBranch;
        // Hard Scales is built last, so it is the initial _descInfo and _Icon.
        UpdateIronSmash();
        UpdateHardScales();
    }

    public override int SelectPatternIndex()
    {
        // Yields 0, 1 or 2. Index 2 has no case in the switches here, so it prepares nothing and
        // AbilityBranch only plays the skill animation.
        patternIndex = Random.Range(0, 3);

        if (patternPreList.Count == 2)
        {
            // With equal history the list holds one distinct value, so the reroll ends on one of
            // the other two. For example, [1,1] rerolls until 0 or 2.
            if (patternPreList[0] == patternPreList[1])
            {
                // 이전 두 번의 행동이 같다면 다음 행동은 다른 것을 선택하도록 한다.
                while (patternPreList.Contains(patternIndex))
                {
                    patternIndex = Random.Range(0, 3);
                }
            }
            // Append then drop the oldest, keeping a two-entry window. For example, [0,2] with a
            // roll of 0 becomes [2,0].
            patternPreList.Add(patternIndex);
            patternPreList.RemoveAt(0);
        }
        else
        {
            patternPreList.Add(patternIndex);
        }
        
        switch (patternIndex)
        {
            case 0: //철 분쇄 
                // The count restarts at each selection, and each shield gain the player makes
                // until the attack lands raises it.
                ironSmashCount = 0;
                UpdateIronSmash();
                _battleSystem.Player.OnGetShieldHandler += IronSmashIncrease;
                break;
            case 1: //굳센 비늘
                UpdateHardScales();
                break;
        }
        
        return patternIndex;
    }

    private void AbilityBranch()
    {
        switch (patternIndex)
        {
            case 0: //철 분쇄 
                IronSmash();
                _selfEnemy.SpriteController.SetSkillIndex(0);
                break;
            case 1: //굳센 비늘
                HardScales();
                _selfEnemy.SpriteController.SetSkillIndex(2);
                break;
        }
        
        _selfEnemy.EntityAnimator.SetBool(_selfEnemy.SkillAnimBool, true);
        // Both branches share the skill animation and a 0.5 s skill delay. SetSkillIndex chooses
        // which sprite set plays.
        _selfEnemy.SkillDelayCoroutine(0.5f);
    }
    
    private void IronSmash()
    {
        // Example: two shield gains give 13 + 2 × 5 = 23 passed to Attack.
        _selfEnemy.Attack(_battleSystem.Player, ironSmashDamage + (ironSmashCount * ironSmashIncrease));
        if (_selfEnemy.HitEffectPrefab != null)
        {
            LeanPool.Despawn(LeanPool.Spawn(
                    _selfEnemy.HitEffectPrefab, 
                    _battleSystem.Player.EffectTrs.position,
                    _selfEnemy.HitEffectPrefab.transform.rotation),
                1f);
            AudioController.PlaySound(_selfEnemy.HitSound);
        }
        // Unhooking after the attack stops later shield gains from counting toward a smash that
        // has already landed.
        _battleSystem.Player.OnGetShieldHandler -= IronSmashIncrease;
    }

    private void IronSmashIncrease()
    {
        AudioController.PlaySound(ironSmashSnd, 1f);
        ironSmashEff.Play();
        
        _selfEnemy.SpriteController.SetSkillIndex(1);
        _selfEnemy.EntityAnimator.SetBool(_selfEnemy.SkillAnimBool, true);
        _selfEnemy.SkillDelayCoroutine(0.5f);
        ironSmashCount += 1;
        
        // Assumes the first action icon is the Iron Smash intent, so its number updates live.
        UIEntityBuffItem descItem = _selfEnemy.ActionIconList[0];
        AbilityComputeState(descItem);
    }
    
    public override void AbilityComputeState(UIEntityBuffItem item)
    {
        if (patternIndex == 0)
        {
            // The raw smash value goes through EnemyComputeDamage, so the icon shows the damage
            // after the enemy's own modifiers.
            int computeDamage = _selfEnemy.EnemyComputeDamage(ironSmashDamage + (ironSmashCount * ironSmashIncrease));
            
            UpdateDescriptionText();
            
            item.SetBuffValueText(computeDamage);
            item.SetDescInfo(_descInfo);
        }
    }

    private void HardScales()
    {
        AudioController.PlaySound(hardScaleSnd, 1f);
        hardScaleEff.Play();
        
        // Recasting while active extends the buff. For example, 1 turn left becomes 1 + 2 = 3.
        if (hardScalesBuffItem != null)
        {
            int index = _selfEnemy.BuffAbilityList.IndexOf(hardScalesBuffItem);
            int value = hardScalesBuffItem.GetValue() + hardScalesTurn;
            
            _selfEnemy.BuffAbilityList[index].ShowBuffItem(value, hardScalesIcon);
            hardScalesBuffItem = _selfEnemy.BuffAbilityList[index];
        }
        else
        {
            hardScalesBuffItem = Singleton<EnemyActionManager>.instance.ShowAbilityItem(
                _selfEnemy.BuffParent, 
                hardScalesTurn,
                hardScalesBuffDescInfo,
                hardScalesIcon);
            
            _selfEnemy.BuffAbilityList.Add(hardScalesBuffItem);
            // The countdown is attached only when the item is first created, so repeated casts
            // never subscribe it twice.
            _battleSystem.OnEnemyStartHandler += HardScalesTurnDown;
        }
    }
    
    public override int TakeDamageCompute(int damage)
    {
        if (hardScalesBuffItem != null)
        {
            // Example: a 10-point hit becomes 7, and a 2-point hit becomes 0 rather than negative.
            int hitDamage = damage - hardScalesDecrease;
            if (hitDamage < 0)
                hitDamage = 0;

            return hitDamage;
        }

        return damage;
    }
    
    private void HardScalesTurnDown()
    {
        if (hardScalesBuffItem != null)
        {
            int index = _selfEnemy.BuffAbilityList.IndexOf(hardScalesBuffItem);
            int value = hardScalesBuffItem.GetValue() - 1;

            // A fresh buff of 2 shows 1 after the first enemy turn start and is removed at the
            // second.
            if (value < 1)
            {
                RemoveHardScalesBuff();
            }
            else
            {
                _selfEnemy.BuffAbilityList[index].ShowBuffItem(value, hardScalesIcon);
                hardScalesBuffItem = _selfEnemy.BuffAbilityList[index];
            }
        }
    }

    private void RemoveHardScalesBuff()
    {
        if (hardScalesBuffItem != null)
        {
            // Detaching, unlisting, hiding and nulling the item together end both the countdown
            // and the damage reduction.
            _battleSystem.OnEnemyStartHandler -= HardScalesTurnDown;
            _selfEnemy.BuffAbilityList.Remove(hardScalesBuffItem);
            hardScalesBuffItem.gameObject.SetActive(false);
            hardScalesBuffItem = null;
        }
    }

    /* Description Text */
    private void UpdateIronSmash()
    {
        string title = I2.Loc.LocalizationManager.GetTranslation("PatternNameDesc/Keyword_IronSmash");
        string desc = I2.Loc.LocalizationManager.GetTranslation("PatternInfoDesc/Action_IronSmash");
        // Fills {0} with the base damage and {1} with the per-shield increase, not with the
        // current count.
        desc = string.Format(desc, ironSmashDamage, ironSmashIncrease);
        
        ironSmashDescInfo = new DescInfo
        {
            Title = title,
            Description = desc,
            Type = eAbilityType.IronSmash
        };
        
        // Makes Iron Smash the primary description and icon exposed by the base class.
        _descInfo = ironSmashDescInfo;
        _Icon = ironSmashIcon;
    }

    private void UpdateHardScales()
    {
        string title = I2.Loc.LocalizationManager.GetTranslation("PatternNameDesc/Keyword_HardScales");
        string desc = I2.Loc.LocalizationManager.GetTranslation("PatternInfoDesc/Action_HardScales");
        desc = string.Format(desc, hardScalesTurn, hardScalesDecrease);

        hardScalesDescInfo = new DescInfo
        {
            Title = title,
            Description = desc,
            Type = eAbilityType.HardScales
        };
        
        _descInfo = hardScalesDescInfo;
        _Icon = hardScalesIcon;
    }

    private void UpdateHardScalesBuff()
    {
        string title = I2.Loc.LocalizationManager.GetTranslation("PatternNameDesc/Keyword_HardScales");
        string desc = I2.Loc.LocalizationManager.GetTranslation("PatternInfoDesc/Action_HardScalesBuff");
        
        // The first build of this text happens in InitAbility's OnLocalize, before SetAbility
        // runs, so HardScales has a description for a new item.
        desc = string.Format(desc, hardScalesDecrease);
        
        hardScalesBuffDescInfo = new DescInfo
        {
            Title = title,
            Description = desc,
            Type = eAbilityType.HardScales
        };
        
        // Pushes the rebuilt text to a visible buff item, so it follows a language change.
        if (hardScalesBuffItem != null && hardScalesBuffItem.gameObject.activeSelf)
        {
            int index = _selfEnemy.BuffAbilityList.IndexOf(hardScalesBuffItem);
            _selfEnemy.BuffAbilityList[index].SetDescInfo(hardScalesBuffDescInfo);
        }
    }
    
    protected override void UpdateDescriptionText()
    {
        // Reached from OnLocalize and AbilityComputeState. It rebuilds only the current pattern's
        // intent text, and index 2 leaves the old text in place.
        switch (patternIndex)
        {
            case 0: //철 분쇄 
                UpdateIronSmash();
                break;
            case 1: //굳센 비늘
                UpdateHardScales();
                break;
        }

        UpdateHardScalesBuff();
    }
}
