/*
 * Gives the enemy three conditional skills chosen at random. Adhere removes the player's shield if
 * it is at least adhereCount. PayWound grants the enemy Counter when enough damage was taken. Trap
 * puts Constraints on the player after enough scroll collection. SelectPatternIndex picks and
 * stores the index with a no-third-repeat rule, and AbilityBranch maps indices 0, 1 and 2 to those
 * skills. Damage taken is summed through the enemy's damaged-value event and reset at the player's
 * pre-turn start.
 */
using I2.Loc;
using System.Collections.Generic;
using UnityEngine;

public class TigersCursedServantSpiritAbility : EnemyAbilityBase
{
    [SerializeField] private BuffIcon adhereIcon;
    [SerializeField] private BuffIcon payWoundIcon;
    [SerializeField] private BuffIcon trapIcon;

    private DescInfo adhereDescInfo;
    private DescInfo payWoundDescInfo;
    private DescInfo trapDescInfo;

    private int adhereCount = 25;
    private int payWoundCount = 25;
    private int trapCount = 5;

    private int payWoundCounterValue = 3;
    private int trapConstraintsValue = 2;

    private List<int> patternPreList = new List<int>();
    private int patternIndex;
    /// <summary>
    /// Running total of the damage values the enemy has reported since the player's last pre-turn
    /// start.
    /// </summary>
    private int payWoundPoint = 0;

    // Ability 레벨 설정
    public override void SetAbility()
    {
        _isSelectPattern = true;
        _selfEnemy.OnAbilityHandler += AbilityBranch;
        _battleSystem.Player.OnPreTurnStart += ResetPayWoundPoint;
        _selfEnemy.OnDamagedValueHandler += UpdatePayWoundPoint;
    }
    public override int SelectPatternIndex()
    {
        // The upper bound is the enemy's pattern list size; only results 0 to 2 map to a skill in
        // AbilityBranch.
        patternIndex = Random.Range(0, _selfEnemy.EnemyPatternList.Count);

        if (patternPreList.Count == 2)
        {
            if (patternPreList[0] == patternPreList[1])
            {
                while (patternPreList.Contains(patternIndex))
                {
                    patternIndex = Random.Range(0, _selfEnemy.EnemyPatternList.Count);
                }
            }
            patternPreList.Add(patternIndex);
            patternPreList.RemoveAt(0);
        }
        else
        {
            patternPreList.Add(patternIndex);
        }
        UpdateDescriptionText();
        return patternIndex;
    }
    private void AbilityBranch()
    {
        // Sprite skill indices are 1-based, so pattern 0 uses skill sprite 1.
        _selfEnemy.SpriteController.SetSkillIndex(patternIndex + 1);
        _selfEnemy.EntityAnimator.SetBool(_selfEnemy.SkillAnimBool, true);
        _selfEnemy.SkillDelayCoroutine(0.5f);

        switch (patternIndex + 1)
        {
            case 1:
                Adhere();
                break;
            case 2:
                PayWound();
                break;
            case 3:
                Trap();
                break;
        }
    }

    private void Adhere()
    {
        // At 25 or more shield points DeleteShield is called; below that the skill does nothing.
        if (_battleSystem.Player.ShieldPoint >= adhereCount)
        {
            _battleSystem.Player.DeleteShield();
        }
    }

    private void PayWound()
    {
        // Example: hits of 10 and 16 since the reset sum to 26, which reaches 25 and adds Counter
        // with value 3.
        if (payWoundPoint >= payWoundCount)
        {
            _selfEnemy.StatusMgr.AddBuff(_selfEnemy.StatusMgr.GetBuffBaseForType(eBuffType.Counter), payWoundCounterValue);
        }
    }

    private void Trap()
    {
        // Compares the collector's total count; for example, 5 collected scrolls meet trapCount
        // and add Constraints with value 2.
        if (_battleSystem.Player.ScrollCollector.TotalCollectCount >= trapCount)
        {
            _battleSystem.Player.StatusMgr.AddBuff(_battleSystem.Player.StatusMgr.GetDebuffBaseForType(eDebuffType.Constraints), trapConstraintsValue);
        }
    }

    private void UpdatePayWoundPoint(int value)
    {
        payWoundPoint += value;
    }

    private void ResetPayWoundPoint()
    {
        payWoundPoint = 0;
    }

    private void UpdateAdhere()
    {
        string patternName = LocalizationManager.GetTranslation(_patternNameLoc + "Keyword_Adhere");
        string patternDesc = LocalizationManager.GetTranslation(_patternDescLoc + "Action_Adhere");
        patternDesc = string.Format(patternDesc, adhereCount);
        adhereDescInfo = new DescInfo { Title = patternName, Description = patternDesc, Type = eAbilityType.Adhere };
        _Icon = adhereIcon;
        _descInfo = adhereDescInfo;
    }

    private void UpdatePayWound()
    {
        string patternName = LocalizationManager.GetTranslation(_patternNameLoc + "Keyword_PayWound");
        string patternDesc = LocalizationManager.GetTranslation(_patternDescLoc + "Action_PayWound");
        patternDesc = string.Format(patternDesc, payWoundCount, payWoundCounterValue);
        payWoundDescInfo = new DescInfo { Title = patternName, Description = patternDesc, Type = eAbilityType.PayWound };
        _Icon = payWoundIcon;
        _descInfo = payWoundDescInfo;
    }

    private void UpdateTrap()
    {
        string patternName = LocalizationManager.GetTranslation(_patternNameLoc + "Keyword_Trap");
        string patternDesc = LocalizationManager.GetTranslation(_patternDescLoc + "Action_Trap");
        // Placeholders take the threshold first, then the buff value; Adhere's text takes only its
        // threshold.
        patternDesc = string.Format(patternDesc, trapCount, trapConstraintsValue);
        trapDescInfo = new DescInfo { Title = patternName, Description = patternDesc, Type = eAbilityType.Trap };
        _Icon = trapIcon;
        _descInfo = trapDescInfo;
    }

    protected override void UpdateDescriptionText()
    {
        // Uses the same 1-based mapping as AbilityBranch, so the shown text matches the skill that
        // will run.
        switch (patternIndex + 1)
        {
            case 1:
                UpdateAdhere();
                break;
            case 2:
                UpdatePayWound();
                break;
            case 3:
                UpdateTrap();
                break;
        }
    }
}
