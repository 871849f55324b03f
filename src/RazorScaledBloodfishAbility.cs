/*
 * Gives an enemy a passive effect: each time its attack-damage event fires, the player receives
 * one bleeding stack. SetAbility hooks the handler and shows a buff icon on the enemy. OnLocalize
 * re-applies the description to that icon while the icon is active.
 */
using UnityEngine;

/// <summary>
/// [Enemy 08] 면도날 도룡뇽
/// 상대에게 피해를 주면 출혈(데미지 1) 상태 부여
/// </summary>
public class RazorScaledBloodfishAbility : EnemyAbilityBase
{
    [SerializeField] private BuffIcon _bleedingIcon;

    private DescInfo _bleedingDescInfo;
    private UIEntityBuffItem _bleedingBuffIconItem;

    public override void SetAbility()
    {
        _selfEnemy.OnHpAttackHandler += CauseBleeding;
        _bleedingDescInfo = new DescInfo() { Type = eAbilityType.Bite };
        UpdateDescriptionText();
        _bleedingBuffIconItem = EnemyActionManager.instance.ShowAbilityItem(_selfEnemy.BuffParent, 0, _bleedingDescInfo, _bleedingIcon);
        _selfEnemy.BuffAbilityList.Add(_bleedingBuffIconItem);
    }

    /// <summary>
    /// The hp argument plays no part here. Each call adds exactly one bleeding stack, whatever
    /// damage was dealt.
    /// </summary>
    private void CauseBleeding(int hp) => _battleSystem.Player.StatusMgr.AddBuff(_battleSystem.Player.StatusMgr.GetDebuffBaseForType(eDebuffType.Bleeding), 1);

    protected override void OnLocalize()
    {
        base.OnLocalize();
        if (_bleedingBuffIconItem != null && _bleedingBuffIconItem.gameObject.activeSelf == true)
            _bleedingBuffIconItem.SetDescInfo(_bleedingDescInfo);
    }

    protected override void UpdateDescriptionText()
    {
        string title = I2.Loc.LocalizationManager.GetTranslation("PatternNameDesc/Keyword_Bite");
        string text = I2.Loc.LocalizationManager.GetTranslation("PatternInfoDesc/Action_Bleeding");
        _bleedingDescInfo.Title = title;
        _bleedingDescInfo.Description = text;
        _descInfo = _bleedingDescInfo;
    }
}
