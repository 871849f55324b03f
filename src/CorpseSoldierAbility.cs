/*
 * Grants this enemy a Counter buff each time its ability fires. If its animator is enabled at
 * setup, it also gets a one-time revival. After death it waits through enemy-turn starts, then
 * spawns a fresh corpse soldier with half HP in the same slot. The revived copy is created with
 * its animator disabled and only enables it after its grow-in finishes.
 */
using DG.Tweening;
using I2.Loc;
using UnityEngine;

public class CorpseSoldierAbility : EnemyAbilityBase
{
    [SerializeField]
    private BuffIcon counterIcon;
    [SerializeField]
    private BuffIcon immortalIcon;
    [SerializeField]
    private EnemySO corpseSoldierSO;
    [SerializeField]
    private GameObject reviveEff;

    [SerializeField]
    private AudioClip reviveSnd;

    private DescInfo counterDescInfo;
    private DescInfo immortalBuffDescInfo;

    /// <summary>
    /// counterValue is the Counter buff amount. immortalTurn is how many enemy-turn starts are
    /// skipped before reviving. immortalHpPercent is the fraction of max HP the revived enemy
    /// starts with.
    /// </summary>
    private int counterValue = 2;
    private int immortalTurn = 1;
    private float immortalHpPercent = 0.5f;

    private UIEntityBuffItem immortalBuffItem;
    private int immortalCount;

    public override void SetAbility()
    {
        _selfEnemy.OnAbilityHandler += Counter;
        // This must run before ShowAbilityItem so immortalBuffDescInfo already holds text when the
        // icon is created.
        UpdateDescriptionText();

        if (_selfEnemy.EntityAnimator.enabled)
        {
            immortalBuffItem = Singleton<EnemyActionManager>.instance.ShowAbilityItem(_selfEnemy.BuffParent, 0, immortalBuffDescInfo, immortalIcon);
            _selfEnemy.BuffAbilityList.Add(immortalBuffItem);
            _selfEnemy.OnDeadHandler += Immortal;
        }
    }

    void Counter()
    {
        _selfEnemy.StatusMgr.AddBuff(_selfEnemy.StatusMgr.GetBuffBaseForType(eBuffType.Counter), counterValue);
    }

    void Immortal()
    {
        // Swaps the death hook for a turn-start hook. Removing itself means this only arms once.
        _battleSystem.OnEnemyStartHandler += Revive;
        _selfEnemy.OnDeadHandler -= Immortal;
    }

    void Revive()
    {
        // Trace with immortalTurn 1: the first enemy-turn start after death raises immortalCount
        // from 0 to 1 and returns early, which skips the unsubscribe at the end. The next start
        // spawns the copy and then unsubscribes.
        if (immortalCount < immortalTurn)
        {
            immortalCount++;
            return;
        }
        else
        {
            // Example: MaxHp 40 gives 20 HP at revival.
            var reviveStats = new SaveStats(_selfEnemy.MaxHp, Mathf.RoundToInt(_selfEnemy.MaxHp * immortalHpPercent));
            var reviveEnemy = GameObject.Instantiate(corpseSoldierSO.EnemyObj.GetComponent<Enemy>(), _selfEnemy.transform.parent);

            reviveEnemy.EntityAnimator.enabled = false;
            reviveEnemy.transform.GetChild(0).localScale = Vector3.zero;
            reviveEnemy.transform.SetAsFirstSibling();

            reviveEnemy.SetBattleSystem(_battleSystem);
            reviveEnemy.SetEnemyData(corpseSoldierSO);
            reviveEnemy.SetStat(reviveStats);

            // Wires the new enemy into the battle system's status check and battle-over stop.
            reviveEnemy.OnEffectExecutedHandler += _battleSystem.CheckEntityStatus;
            _battleSystem.OnBattleOverHandler += reviveEnemy.Stop;

            PlayEffect(reviveEff, reviveEnemy.transform, 0.5f);
            AudioController.PlaySound(reviveSnd);

            reviveEnemy.transform.GetChild(0).DOScaleX(1, 1f);
            reviveEnemy.transform.GetChild(0).DOScaleY(1, 1f).OnComplete(() =>
            {
                reviveEnemy.EntityAnimator.enabled = true;
            });

            // Inserting at this enemy's index places the revived copy just before it in both
            // Enemies and MainEnemies.
            _battleSystem.Enemies.Insert(_battleSystem.Enemies.IndexOf(_selfEnemy), reviveEnemy);
            _battleSystem.MainEnemies.Insert(_battleSystem.MainEnemies.IndexOf(_selfEnemy), reviveEnemy);
        }

        _battleSystem.OnEnemyStartHandler -= Revive;
    }

    void UpdateCounter()
    {
        var title = LocalizationManager.GetTranslation("PatternNameDesc/Keyword_Counter");
        var desc = LocalizationManager.GetTranslation("DeckDesc/Deck_Add_CounterAttack");
        desc = string.Format(desc, counterValue);

        counterDescInfo = new DescInfo { Title = title, Description = desc, Type = eBuffType.Counter };

        // _descInfo and _Icon end up on Counter, because UpdateImmortal never touches them.
        _descInfo = counterDescInfo;
        _Icon = counterIcon;
    }

    void UpdateImmortal()
    {
        var title = LocalizationManager.GetTranslation("PatternNameDesc/Keyword_Immortal");
        var desc = LocalizationManager.GetTranslation("PatternInfoDesc/Action_Immortal");
        // Format arguments are the skipped turns, the HP percent as a whole number (50), and the
        // constant 1.
        desc = string.Format(desc, immortalTurn, immortalHpPercent * 100, 1);

        immortalBuffDescInfo = new DescInfo { Title = title, Description = desc, Type = eAbilityType.Immortal };

        // During SetAbility the item is still null, so only later refreshes reach the icon.
        if (immortalBuffItem != null && immortalBuffItem.gameObject.activeSelf)
        {
            immortalBuffItem.SetDescInfo(immortalBuffDescInfo);
        }
    }

    protected override void UpdateDescriptionText()
    {
        UpdateCounter();
        UpdateImmortal();
    }
}
