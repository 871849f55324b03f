/*
 * Gives an enemy two abilities that share its ability event. The first activation casts Illusion,
 * which attacks the player for 10 when the player's total collected count is 3 or less or 6 or
 * more. It also repeats Illusion at each of the enemy's turn starts and puts its icon in the
 * player's buff list. Later activations cast Trick, which marks up to 3 random spawned items that
 * have no debuff. _isAlwaysFirstAbility picks the branch and also decides which descriptions
 * UpdateDescriptionText refreshes.
 */
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;

public class ElderlyFoxDemonAbility : EnemyAbilityBase
{
    [SerializeField] private BuffIcon elderlyFoxTrickIcon;
    [SerializeField] private BuffIcon elderlyFoxIllusionIcon;
    [SerializeField] private ParticleSystem elderlyFoxTrickEff;
    [SerializeField] private ParticleSystem elderyFoxIllusionEff;
    [SerializeField] private AudioClip elderyFoxTrickSnd;
    [SerializeField] private AudioClip elderyFoxIllusionSnd;
    private DescInfo elderlyFoxTrickDescInfo;
    private DescInfo elderlyFoxIllusionDescInfo;
    /// <summary>
    /// Illusion icon shown on the player, not on the enemy. It stays null until the first
    /// activation.
    /// </summary>
    private UIEntityBuffItem elderlyFoxIllusionBuffItem;

    
    /// <summary>
    /// Counts 4 and 5 are the only ones that escape the hit; 3 and 6 both trigger it.
    /// </summary>
    private int illusionMinValue = 3;
    private int illusionMaxValue = 6;
    private int illusionDamageValue = 10;
    private int trickCount = 3;

    public override void SetAbility()
    {
        _isAlwaysFirstAbility = true;
        _selfEnemy.OnAbilityHandler += AbilityBranch;
    }

    public override bool SetPatternAbility(bool hidePattern)
    {
        UpdateDescriptionText();

        var pattern = new Pattern();
        pattern.patternName = EnemyPattern.Ability;
        _selfEnemy.AbilityPatternSetup(pattern);
        
        // Shows the illusion icon, since this runs only until the illusion is cast, or the unknown
        // icon when the pattern is hidden.
        if (hidePattern)
        {
            _selfEnemy.ActionIconList.Add(EnemyActionManager.instance.ShowUnknownItem(_selfEnemy.PatternParent));
        }
        else
        {
            _selfEnemy.ActionIconList.Add(EnemyActionManager.instance.ShowAbilityItem(_selfEnemy.PatternParent, 0, elderlyFoxIllusionDescInfo, elderlyFoxIllusionIcon, false));
        }
        return true;
    }

    private void AbilityBranch()
    {
        if (_isAlwaysFirstAbility)
        {
            ElderlyFoxIllusion();
            
            _selfEnemy.OnMyStartHandler += ElderlyFoxIllusion;
            
            // The icon goes under the player's buff parent, since the recurring hit lands on the
            // player.
            elderlyFoxIllusionBuffItem = EnemyActionManager.instance.ShowAbilityItem(_battleSystem.Player.BuffParent, 0, elderlyFoxIllusionDescInfo, elderlyFoxIllusionIcon, false);
            _battleSystem.Player.BuffAbilityList.Add(elderlyFoxIllusionBuffItem);

            // Clearing the flag sends later activations to Trick and switches the base description
            // to the Trick text.
            _isAlwaysFirstAbility = false;
            UpdateElderlyFoxTrick();
        }
        else
        {
            ElderlyFoxTrick();
        }
    }

    private void ElderlyFoxTrick()
    {
        // With no spawned items, nothing can be marked, and the check comes before the effects so
        // no animation plays.
        if (ScrollSpawner.instance.SpawnedList.Count == 0)
        {
            return;
        }
        
        elderlyFoxTrickEff.Play();
        AudioController.PlaySound(elderyFoxTrickSnd);
        
        _selfEnemy.SpriteController.SetSkillIndex(1);
        _selfEnemy.EntityAnimator.SetBool(_selfEnemy.SkillAnimBool, true);
        _selfEnemy.SkillDelayCoroutine(0.5f);
        var canApplyItems = new List<SpawnableItem>();
        var spawnTrickCount = trickCount;

        foreach (var item in ScrollSpawner.instance.SpawnedList)
        {
            // Only items with no recorded debuff turns qualify, so an item that is already marked
            // is not marked again.
            if (item.CurrentItem.debuffTurn.Count == 0)
            {
                canApplyItems.Add(item.CurrentItem);
            }
        }

        if (canApplyItems.Count == 0)
        {
            return;
        }

        // Example: with 2 eligible items and trickCount 3, both items get marked.
        if (canApplyItems.Count < trickCount)
        {
            spawnTrickCount = canApplyItems.Count;
        }
        
        for (int i = 0; i < spawnTrickCount; i++)
        {
            var randomItem = canApplyItems[Random.Range(0, canApplyItems.Count)];
            randomItem.SetDebuff(ScrollDebuff.ElderlyFoxTrick);
            randomItem.SetDebuffTurn(ScrollDebuff.ElderlyFoxTrick, 0);
            
            // Removed after marking so the next random pick lands on a different item.
            canApplyItems.Remove(randomItem);
        }
    }
    
    private void ElderlyFoxIllusion()
    {
        var count = _battleSystem.Player.ScrollCollector.TotalCollectCount;

        if (count <= illusionMinValue || count >= illusionMaxValue)
        {
            elderyFoxIllusionEff.Play();
            AudioController.PlaySound(elderyFoxIllusionSnd);
            
            _selfEnemy.SpriteController.SetSkillIndex(1);
            _selfEnemy.EntityAnimator.SetBool(_selfEnemy.SkillAnimBool, true);
            _selfEnemy.SkillDelayCoroutine(0.5f);
            // The hit is the fixed illusionDamageValue, dealt through the enemy's Attack.
            _selfEnemy.Attack(_battleSystem.Player, illusionDamageValue);
        }
    }
    
    private void UpdateElderlyFoxTrick()
    {
        string keyword = LocalizationManager.GetTranslation("PatternNameDesc/Keyword_ElderlyFoxTrick");
        string desc = LocalizationManager.GetTranslation("PatternInfoDesc/Action_ElderlyFoxTrick");
        // The trick text's placeholder takes trickCount.
        desc = string.Format(desc, trickCount);
        
        elderlyFoxTrickDescInfo = new DescInfo
        {
            Title = keyword,
            Description = desc,
            Type = eAbilityType.ElderlyFoxTrick
        };
        
        _descInfo = elderlyFoxTrickDescInfo;
        _Icon = elderlyFoxTrickIcon;
    }

    private void UpdateElderlyFoxIllusionIcon()
    {
        string keyword = LocalizationManager.GetTranslation("PatternNameDesc/Keyword_ElderlyFoxIllusion");
        string desc = LocalizationManager.GetTranslation("PatternInfoDesc/Action_ElderlyFoxIllusion");
        // Placeholders 0, 1 and 2 take the min, max and damage values.
        desc = string.Format(desc, illusionMinValue, illusionMaxValue, illusionDamageValue);

        elderlyFoxIllusionDescInfo = new DescInfo
        {
            Title = keyword,
            Description = desc,
            Type = eAbilityType.ElderlyFoxIllusion
        };

        // Once the player's icon exists and is active, its text is updated in place. Before that,
        // the text becomes the base description for the intent icon.
        if (elderlyFoxIllusionBuffItem != null && elderlyFoxIllusionBuffItem.gameObject.activeSelf)
        {
            elderlyFoxIllusionBuffItem.SetDescInfo(elderlyFoxIllusionDescInfo);
        }
        else
        {
            _descInfo = elderlyFoxIllusionDescInfo;
            _Icon = elderlyFoxIllusionIcon;
        }
    }

    protected override void UpdateDescriptionText()
    {
        // Order matters here. Illusion runs last but only overwrites _descInfo while its player
        // icon is missing, so after activation the Trick description stays.
        if (!_isAlwaysFirstAbility)
        {
            UpdateElderlyFoxTrick();
        }
        
        UpdateElderlyFoxIllusionIcon();
    }
}
