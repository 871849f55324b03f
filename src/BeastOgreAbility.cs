/*
 * Gives an enemy an ability that, once it fires, grants the enemy 1 power at once and again at the
 * start of each of its turns. The gain happens only when the player has collected at least one
 * scroll whose deck type is not Move, AttackDebuff or AttackDefense. SetAbility marks the ability
 * to come first and hooks Ability to the enemy's ability event. SetPatternAbility then queues it
 * as a visible or hidden intent icon and clears that flag. The one DescInfo is filled from
 * localized strings and refreshed on language change, including the buff icon shown after
 * activation.
 */
using I2.Loc;
using UnityEngine;

public class BeastOgreAbility : EnemyAbilityBase
{
    [SerializeField] private BuffIcon _headToHeadIcon;
    /// <summary>
    /// Created in SetAbility with only its type set. UpdateDescriptionText writes title and
    /// description into this same instance, so the intent icon and the buff icon share it.
    /// </summary>
    private DescInfo _headToHeadDescInfo;

    /// <summary>
    /// Stays null until Ability runs, which is why OnLocalize checks it before use.
    /// </summary>
    private UIEntityBuffItem _buffIconItem;

    private void OnDisable()
    {
        LocalizationManager.OnLocalizeEvent -= OnLocalize;

        if (_selfEnemy != null)
        {
            // Removes the per-turn power gain that Ability registered, so a disabled enemy stops
            // gaining power.
            _selfEnemy.OnMyStartHandler -= PowerUp;
        }
    }

    public override void SetAbility()
    {
        // SetPatternAbility clears this flag again right after it queues the pattern.
        _isAlwaysFirstAbility = true;
        _selfEnemy.OnAbilityHandler += Ability;
        
        _headToHeadDescInfo = new DescInfo
        {
            Type = eAbilityType.HeadToHead
        };
    }

    public override bool SetPatternAbility(bool hidePattern)
    {
        // The text has to be filled before the icon below reads the DescInfo.
        UpdateDescriptionText();
        
        var pattern = new Pattern();
        pattern.patternName = EnemyPattern.Ability;
        _selfEnemy.AbilityPatternSetup(pattern);

        if (hidePattern)
        {
            _selfEnemy.ActionIconList.Add(EnemyActionManager.instance.ShowUnknownItem(_selfEnemy.PatternParent));
        }
        else
        {
            _selfEnemy.ActionIconList.Add(EnemyActionManager.instance.ShowAbilityItem(_selfEnemy.PatternParent, 0, _headToHeadDescInfo, _headToHeadIcon, false));   
        }

        _isAlwaysFirstAbility = false;
        return true;
    }

    private void Ability()
    {
        PowerUp();
        // Subscribed after the immediate call, so power is gained now and then once at each start
        // of the enemy's turn.
        _selfEnemy.OnMyStartHandler += PowerUp;
        
        _buffIconItem = EnemyActionManager.instance.ShowAbilityItem(_selfEnemy.BuffParent, 0, _headToHeadDescInfo, _headToHeadIcon, false);
        _selfEnemy.BuffAbilityList.Add(_buffIconItem);
    }

    private void PowerUp()
    {
        var count = 0;
        // With a null or empty collected list there is no gain.
        if (_battleSystem.Player.ScrollCollector.CollectedScrolls == null || _battleSystem.Player.ScrollCollector.CollectedScrolls.Count == 0)
        {
            return;
        }
        foreach (var collectedScroll in _battleSystem.Player.ScrollCollector.CollectedScrolls)
        {
            // Example: collected types Move, Move and one other type give count 1, and power rises
            // by 1. The gain stays 1 no matter how many scrolls qualify.
            if (collectedScroll.scrollSO.DeckType != eDeckType.Move &&
                collectedScroll.scrollSO.DeckType != eDeckType.AttackDebuff &&
                collectedScroll.scrollSO.DeckType != eDeckType.AttackDefense)
            {
                count++;
            }
        }

        if (count != 0)
        {
            _selfEnemy.AddPower(1);
        }
    }
    
    protected override void OnLocalize()
    {
        UpdateDescriptionText();
        
        // The live buff icon is updated only once it exists and is active, and the enemy's state
        // is then recomputed with the new text.
        if (_buffIconItem != null && _buffIconItem.gameObject.activeSelf)
        {
            _buffIconItem.SetDescInfo(_headToHeadDescInfo);

        }
        
        if (_selfEnemy != null)
        {
            _selfEnemy.ComputeState();
        }
    }

    protected override void UpdateDescriptionText()
    {
        string keyword = LocalizationManager.GetTranslation("PatternNameDesc/Keyword_Faceoff");
        string desc = LocalizationManager.GetTranslation("PatternInfoDesc/Action_Faceoff");

        _headToHeadDescInfo.Title = keyword;
        _headToHeadDescInfo.Description = desc;
        
        // Both the base description and the base icon point at the head-to-head data.
        _descInfo = _headToHeadDescInfo;
        _Icon = _headToHeadIcon;
    }
}
