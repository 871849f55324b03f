/*
 * When this enemy dies, it spawns a wall enemy from _silkWallSO in its own slot. The wall has one
 * third of this enemy's max HP, grows in from zero scale, and is inserted ahead of this enemy in
 * the battle's enemy list. SetAbility builds the wall description and shows it as a buff icon, and
 * OnLocalize re-applies the refreshed text to that icon.
 */
using DG.Tweening;
using I2.Loc;
using UnityEngine;

public class ColossalSilkwormAbility : EnemyAbilityBase
{
    [SerializeField]
    private BuffIcon _wallIcon;
    [SerializeField]
    private EnemySO _silkWallSO;

    private DescInfo _wallDescInfo;

    private UIEntityBuffItem _wallBuffIconItem;

    public override void SetAbility()
    {
        _wallDescInfo = new DescInfo() { Type = eAbilityType.Wall };
        UpdateDescriptionText();

        _wallBuffIconItem = Singleton<EnemyActionManager>.instance.ShowAbilityItem(_selfEnemy.BuffParent, 0, _wallDescInfo, _wallIcon);
        _selfEnemy.BuffAbilityList.Add(_wallBuffIconItem);
        _selfEnemy.OnDeadHandler += CreateWall;
    }

    private void CreateWall()
    {
        // Example: MaxHp 100 gives 33.33, rounded to 33, and that is used for both stat values.
        var hp = Mathf.RoundToInt(_selfEnemy.MaxHp / 3f);
        var wallStats = new SaveStats(hp, hp);
        var wall = GameObject.Instantiate(_silkWallSO.EnemyObj.GetComponent<Enemy>(), _selfEnemy.transform.parent);

        // Child 0 starts at zero scale for the grow-in. SetAsFirstSibling places the wall ahead of
        // the dying enemy under the same parent.
        wall.transform.GetChild(0).localScale = Vector3.zero;
        wall.transform.SetAsFirstSibling();

        wall.SetBattleSystem(_battleSystem);
        wall.SetEnemyData(_silkWallSO);
        wall.SetStat(wallStats);

        wall.transform.GetChild(0).DOScaleX(1, 1f);
        wall.transform.GetChild(0).DOScaleY(1, 1f).OnComplete(() =>
        {
            wall.EntityAnimator.enabled = true;
        });

        // Inserting at this enemy's index puts the wall directly before it in Enemies.
        _battleSystem.Enemies.Insert(_battleSystem.Enemies.IndexOf(_selfEnemy), wall);
    }

    protected override void OnLocalize()
    {
        base.OnLocalize();

        // The text is refreshed only on an icon that exists and is active.
        if (_wallBuffIconItem != null && _wallBuffIconItem.gameObject.activeSelf)
        {
            _wallBuffIconItem.SetDescInfo(_wallDescInfo);
        }
    }

    protected override void UpdateDescriptionText()
    {
        _wallDescInfo.Title = LocalizationManager.GetTranslation("PatternNameDesc/Keyword_CorpseWall");
        _wallDescInfo.Description = LocalizationManager.GetTranslation("PatternInfoDesc/Action_SpawnCorpseWall");
        // _descInfo is also given the wall description.
        _descInfo = _wallDescInfo;
    }
}
