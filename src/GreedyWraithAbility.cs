/*
 * Each attack by this enemy steals up to 10 stage gold, and the total comes back when it dies. A
 * countdown in SetPatternAbility starts at 5 and drops by one per call. At 1 it queues a 15-point
 * shield. At 0 or below it queues an escape ability that fades the enemy out and removes it from
 * MainEnemies. The steal icon is shown from setup, and OnLocalize refreshes both texts.
 */
using DG.Tweening;
using I2.Loc;
using UnityEngine;

public class GreedyWraithAbility : EnemyAbilityBase
{
    [SerializeField]
    private BuffIcon _stealGoldIcon;

    [SerializeField]
    private BuffIcon _runIcon;

    private DescInfo _stealDescInfo;

    private DescInfo _runDescInfo;

    private UIEntityBuffItem _stealBuffIconItem;

    private int _stealGold;
    private int _escapeTurn = 5;

    private Sequence _escapeSeq;


    public override void SetAbility()
    {
        _isAlwaysFirstAbility = true;
        _selfEnemy.OnAttackEntityHandler += StealGold;
        _selfEnemy.OnDeadHandler += ReturnGold;

        // Both DescInfo values are created once here, and the Update methods only rewrite their
        // Title and Description.
        _stealDescInfo = new DescInfo() { Type = eAbilityType.Steal };
        _runDescInfo = new DescInfo() { Type = eAbilityType.Run };

        UpdateStealDescription();

        _stealBuffIconItem = Singleton<EnemyActionManager>.instance.ShowAbilityItem(_selfEnemy.BuffParent, 0, _stealDescInfo, _stealGoldIcon);
        _selfEnemy.BuffAbilityList.Add(_stealBuffIconItem);
    }

    public override bool SetPatternAbility(bool hidePattern)
    {
        // Trace: the first three calls leave 4, 3 and 2 and return false. The fourth leaves 1 and
        // queues the shield. The fifth leaves 0 and queues the escape, and any later call takes
        // that same branch.
        _escapeTurn--;

        if (_escapeTurn <= 1)
        {
            if (_escapeTurn > 0)
            {
                var shield = new Pattern();
                shield.patternName = EnemyPattern.Shield;
                shield.value = 15;
                _selfEnemy.AbilityPatternSetup(shield);
                _selfEnemy.ActionIconList.Add(Singleton<EnemyActionManager>.instance.ShowShieldItem(_selfEnemy.PatternParent, shield.value));
            }
            else
            {
                UpdateRunDescription();
                // _descInfo and _Icon switch to the escape text so the ability shows the run
                // description.
                _descInfo = _runDescInfo;
                _Icon = _runIcon;
                var ability = new Pattern();
                ability.patternName = EnemyPattern.Ability;
                _selfEnemy.AbilityPatternSetup(ability);
                _selfEnemy.OnAbilityHandler += Escape;
                _selfEnemy.ActionIconList.Add(Singleton<EnemyActionManager>.instance.ShowAbilityItem(_selfEnemy.PatternParent, 0, _runDescInfo, _runIcon));
            }

            // True only on turns where this method queued its own pattern.
            return true;
        }

        return false;
    }

    void StealGold()
    {
        if (SingletonPass<GameDataManager>.instance.stageProgressData.gold > 0)
        {
            AudioController.PlaySound(_selfEnemy.EnemySO.SkillSoundList[1]);
            _selfEnemy.PlayEffect(_selfEnemy.EnemySO.SkillEffectObjList[1], 0.5f);
        }

        // Example: gold 25 leaves 15 and adds 10 to _stealGold. Gold 7 is above 0 but not above
        // 10, so all 7 is taken and gold becomes 0.
        if (SingletonPass<GameDataManager>.instance.stageProgressData.gold > 10)
        {
            _stealGold += 10;
            SingletonPass<GameDataManager>.instance.stageProgressData.gold -= 10;
            InfoUIEventDispatcher.NotifyGoldChanged();
        }
        else
        {
            _stealGold += SingletonPass<GameDataManager>.instance.stageProgressData.gold;
            SingletonPass<GameDataManager>.instance.stageProgressData.gold = 0;
            InfoUIEventDispatcher.NotifyGoldChanged();
        }
    }

    void ReturnGold()
    {
        AudioController.PlaySound(_selfEnemy.EnemySO.SkillSoundList[1]);
        _battleSystem.Player.PlayEffect(_selfEnemy.EnemySO.SkillEffectObjList[1], 0.5f);

        SingletonPass<GameDataManager>.instance.stageProgressData.gold += _stealGold;
        InfoUIEventDispatcher.NotifyGoldChanged();
    }

    void Escape()
    {
        _selfEnemy.Run();
        // Removes this enemy from MainEnemies only. Enemies still holds it while the fade runs.
        _battleSystem.MainEnemies.Remove(_battleSystem.MainEnemies.Find(x => x == _selfEnemy));

        _escapeSeq = DOTween.Sequence();
        // Fades the sprite and the UI canvas together over one second, then deactivates the enemy.
        _escapeSeq.Append(_selfEnemy.transform.GetComponentInChildren<SpriteRenderer>().DOFade(0, 1f))
            .Join(_selfEnemy.UICanvasGroup.DOFade(0, 1f)).OnComplete(()=>
            {
                _selfEnemy.gameObject.SetActive(false);
            });
    }

    protected override void OnLocalize()
    {
        UpdateStealDescription();
        UpdateRunDescription();

        // The text is re-applied only to an icon that exists and is active.
        if (_stealBuffIconItem != null && _stealBuffIconItem.gameObject.activeSelf)
        {
            _stealBuffIconItem.SetDescInfo(_stealDescInfo);
        }

        if (_selfEnemy != null)
        {
            _selfEnemy.ComputeState();
        }
    }

    void UpdateStealDescription()
    {
        _stealDescInfo.Title = LocalizationManager.GetTranslation("PatternNameDesc/Keyword_Plunder");
        _stealDescInfo.Description = LocalizationManager.GetTranslation("PatternInfoDesc/Keyword_Plunder");
    }

    void UpdateRunDescription()
    {
        _runDescInfo.Title = LocalizationManager.GetTranslation("PatternNameDesc/Keyword_Escape");
        _runDescInfo.Description = LocalizationManager.GetTranslation("PatternInfoDesc/Keyword_Escape");
    }
}
