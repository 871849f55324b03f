/*
 * Gives this enemy a one-time retreat. The first damage event that leaves it at or below 30% of
 * max HP swaps its queued patterns for a single ability pattern. When an ability fires, the enemy
 * moves itself to the rearmost enemy slot and the other enemies shift forward to fill the gap.
 * RetreatCheck arms the retreat from the damage handler, Retreat runs from the ability handler,
 * and isRetreat keeps the switch from being armed twice.
 */
using DG.Tweening;
using I2.Loc;
using System;
using UnityEngine;

public class CentipedeWithAWomansFaceAbility : EnemyAbilityBase
{
    [SerializeField]
    private BuffIcon retreatIcon;

    [SerializeField]
    private AudioClip retreatSnd;

    [SerializeField]
    private ParticleSystem retreatEff;

    bool isRetreat;

    public override void SetAbility()
    {
        _selfEnemy.OnHpDamagedHandler += RetreatCheck;
        _selfEnemy.OnAbilityHandler += Retreat;

        UpdateDescriptionText();
    }

    void RetreatCheck(int hp)
    {
        if (isRetreat)
            return;

        // This reads CurrentHp, not the hp argument. With MaxHp 100, it triggers once CurrentHp is
        // 30 or less.
        if (_selfEnemy.CurrentHp <= _selfEnemy.MaxHp * 0.3f)
        {
            isRetreat = true;

            // Queued patterns are cleared first, so the retreat is the only action shown. The icon
            // uses the _descInfo and _Icon that UpdateDescriptionText set during SetAbility.
            _selfEnemy.PatternClear();
            var ability = new Pattern();
            ability.patternName = EnemyPattern.Ability;
            _selfEnemy.AbilityPatternSetup(ability);
            _selfEnemy.ActionIconList.Add(Singleton<EnemyActionManager>.instance.ShowAbilityItem(_selfEnemy.PatternParent, 0, _descInfo, _Icon));
        }
    }

    void Retreat()
    {
        _selfEnemy.SpriteController.SetSkillIndex(1);
        _selfEnemy.EntityAnimator.SetBool(_selfEnemy.SkillAnimBool, true);
        AudioController.PlaySound(retreatSnd);
        retreatEff.Play();

        _selfEnemy.SkillDelayCoroutine(1f);

        // SetParent appends this enemy as the last child of slot 3, so that slot's earlier
        // occupant stays at child 0 and is the one shifted forward below.
        _selfEnemy.transform.SetParent(_battleSystem.EnemyParent[3]);

        // Walks slots 3 down to 1, and any slot holding two children hands off its child 0. An
        // active child moves one slot forward. An inactive one goes to the nearest empty slot
        // ahead of it. Each move can overfill the next slot, so the shift cascades toward slot 0.
        for (int i = 3; i > 0; i--)
        {
            if (_battleSystem.EnemyParent[i].childCount > 1)
            {
                if (_battleSystem.EnemyParent[i].GetChild(0).gameObject.activeSelf)
                {
                    _battleSystem.EnemyParent[i].GetChild(0).SetParent(_battleSystem.EnemyParent[i - 1]);
                }
                else
                {
                    for (int n = 1; n <= i; n++)
                    {
                        if (_battleSystem.EnemyParent[i - n].childCount == 0)
                        {
                            _battleSystem.EnemyParent[i].GetChild(0).SetParent(_battleSystem.EnemyParent[i - n]);
                            break;
                        }
                    }
                }
            }
        }

        // Slides the front enemy of slots 2 to 0 back to local x 0. The retreating enemy takes
        // 0.5s instead and raises isEnemyChangedPos only once its move completes.
        for (int i = 2; i >= 0; i--)
        {
            if (_battleSystem.EnemyParent[i].childCount > 0)
                _battleSystem.EnemyParent[i].GetChild(0).DOLocalMoveX(0, 0.25f);
        }

        _selfEnemy.transform.DOLocalMoveX(0, 0.5f).OnComplete(() =>
        {
            _battleSystem.isEnemyChangedPos = true;
        });
    }

    protected override void UpdateDescriptionText()
    {
        var title = LocalizationManager.GetTranslation("PatternNameDesc/Keyword_Retreat");
        var desc = LocalizationManager.GetTranslation("PatternInfoDesc/Action_Retreat");

        var info = new DescInfo { Title = title, Description = desc, Type = eAbilityType.SelfDestruction };

        _descInfo = info;
        _Icon = retreatIcon;
    }
}
