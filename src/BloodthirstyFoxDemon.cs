/*
 * Heals the enemy by the full amount of each HP hit it lands, and keeps a SuckingBlood icon on the
 * enemy's own buff row.
 */
using I2.Loc;
using UnityEngine;

public class BloodthirstyFoxDemon : EnemyAbilityBase
{
    [SerializeField] private BuffIcon suckingBloodIcon;
    private UIEntityBuffItem _suckingBloodBuffIconItem;
    public override void SetAbility()
    {
        _selfEnemy.OnHpAttackHandler += SuckingBlood;
        UpdateDescriptionText();
    }
    private void SuckingBlood(int damage)
    {
        _selfEnemy.Heal(_selfEnemy, damage);
    }

    protected override void UpdateDescriptionText()
    {
        string patternName = LocalizationManager.GetTranslation(_patternNameLoc + "Keyword_SuckingBlood");
        string patternDesc = LocalizationManager.GetTranslation(_patternDescLoc + "Action_SuckingBlood");
        DescInfo descInfo = new DescInfo { Title = patternName, Description = patternDesc, Type = eAbilityType.SuckingBlood };
        _descInfo = descInfo;
        _Icon = suckingBloodIcon;

        // An active icon only has its text refreshed; otherwise a new item is shown and added to
        // the enemy's buff list, so each call made while none is active adds one.
        if (_suckingBloodBuffIconItem != null && _suckingBloodBuffIconItem.gameObject.activeSelf)
        {
            _suckingBloodBuffIconItem.SetDescInfo(descInfo);
        }
        else
        {
            _suckingBloodBuffIconItem = EnemyActionManager.instance.ShowAbilityItem(_selfEnemy.BuffParent, 0, _descInfo, _Icon);
            _selfEnemy.BuffAbilityList.Add(_suckingBloodBuffIconItem);
        }
    }
}
