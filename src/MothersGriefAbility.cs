/*
 * Shows an ability icon on the enemy at setup and, when the enemy dies, asks the battle system to
 * create three obstacles. SetAbility builds the description, adds the icon to the enemy's buff
 * list and subscribes CreateGhost to the death event. OnLocalize rebuilds the icon's text when it
 * is active.
 */
using UnityEngine;

/// <summary>
/// [Enemy 10] 어머니의 슬픔
/// 사망 시, 장애물 생성
/// </summary>
public class MothersGriefAbility : EnemyAbilityBase
{
    [SerializeField] private BuffIcon _ghostIcon;

    private int _createGhostCount = 3;

    private DescInfo _ghostDescInfo;
    private UIEntityBuffItem _ghostBuffIconItem;

    public override void SetAbility()
    {
        // The DescInfo has to exist before UpdateDescriptionText runs, because that method writes
        // the title and description into this instance.
        _ghostDescInfo = new DescInfo() { Type = eAbilityType.Ghost };
        UpdateDescriptionText();
        _ghostBuffIconItem = EnemyActionManager.instance.ShowAbilityItem(_selfEnemy.BuffParent, 0, _ghostDescInfo, _ghostIcon);
        _selfEnemy.BuffAbilityList.Add(_ghostBuffIconItem);
        _selfEnemy.OnDeadHandler += CreateGhost;
    }

    private void CreateGhost() => _battleSystem.CreateObstacles(_createGhostCount);

    protected override void OnLocalize()
    {
        base.OnLocalize();
        if (_ghostBuffIconItem != null && _ghostBuffIconItem.gameObject.activeSelf == true)
            _ghostBuffIconItem.SetDescInfo(_ghostDescInfo);
    }

    protected override void UpdateDescriptionText()
    {
        string title = I2.Loc.LocalizationManager.GetTranslation("PatternNameDesc/Keyword_PsySphere");
        string text = I2.Loc.LocalizationManager.GetTranslation("PatternInfoDesc/Action_PsySphere");
        _ghostDescInfo.Title = title;
        // The obstacle count fills the first placeholder of the translated text. With the default
        // value, the text shows 3.
        _ghostDescInfo.Description = string.Format(text, _createGhostCount);
        _descInfo = _ghostDescInfo;
    }
}
