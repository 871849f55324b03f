/*
 * Runs an enemy whose normal patterns either raise every living enemy's power by 1 or heal every
 * living enemy by a random 11–15. Once its HP drops to half or below, it switches to a rage
 * selection range. SelectPatternIndex picks from 0–1 normally or from 2–3 in rage, and uses the
 * last two picks to block a third repeat; AbilityDivision plays the buff or the heal for index 0
 * or 1. RageCheck listens for damage and starts Cor_RageMode, which sets isRage immediately and
 * unsubscribes RageCheck at the end, so the rage transformation starts only once.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// [Enemy 12] 사이비 학자
/// 전체 아군 공격력 +1 또는 전체 아군 체력 회복
/// 체력 50% 이하: 분노 상태로 전환 (1회만 실행)
/// </summary>
public class SerpentScholarInDisguiseAbility : EnemyAbilityBase
{
    [SerializeField] private BuffIcon strengthAllIcon;    
    [SerializeField] private ParticleSystem strengthAllEffObj;

    [SerializeField] private BuffIcon healAllIcon;    
    [SerializeField] private ParticleSystem healAllEffObj;

    [SerializeField] private ParticleSystem rageEffObj;
    [SerializeField] private AudioClip rageSnd;
    [SerializeField] private AudioClip rageDoneSnd;

    /// <summary>
    /// Holds at most the last two chosen indices. The same list serves both normal and rage
    /// selection, so the first rage pick can be compared against history from normal mode.
    /// </summary>
    private List<int> preAbilityIndexList = new List<int>();

    private bool isRage;

    private DescInfo strengthAllDescInfo;
    
    private DescInfo healAllDescInfo;

    private int healValue;
    private int minHealValue = 11;
    private int maxHealValue = 15;

    private int skillIndex;    

    public override void SetAbility()
    {        
        rageEffObj.Stop();
        _isSelectPattern = true;
        _selfEnemy.OnAbilityHandler += AbilityDivision;        
        _selfEnemy.OnHpDamagedHandler += RageCheck;
        UpdateStrengthAll();
        UpdateHealAll();
    }   
    
    public override int SelectPatternIndex()
    {
        // Normal-mode example: history [1,1] forces 0, while history [0,1] calls
        // Random.Range(0,2), which gives 0 or 1 because the integer upper bound is exclusive.
        if (!isRage == true)
        {
            if (preAbilityIndexList.Count == 2 && preAbilityIndexList[0] == preAbilityIndexList[1])
            {
                skillIndex = preAbilityIndexList[0] != 0 ? 0 : 1;
            }
            else
                skillIndex = Random.Range(0, 2);

            preAbilityIndexList.Add(skillIndex);
            if (preAbilityIndexList.Count == 3)
                preAbilityIndexList.RemoveAt(0);

            // Refreshes the description for the new index. For the heal, this also re-rolls
            // healValue, so the amount shown is the same amount HealAll later applies.
            UpdateDescriptionText();
            return skillIndex;
        }
        else
        {
            if (preAbilityIndexList.Count == 2 && preAbilityIndexList[0] == preAbilityIndexList[1])
            {
                skillIndex = preAbilityIndexList[0] == 2 ? 3 : 2;
            }
            else
                skillIndex = Random.Range(2, 4);

            preAbilityIndexList.Add(skillIndex);
            if (preAbilityIndexList.Count == 3)
                preAbilityIndexList.RemoveAt(0);

            return skillIndex;
        }
    }

    private void RageCheck(int hp)
    {
        // Reads CurrentHp rather than the hp argument, and the > 0 test keeps a killing blow from
        // starting rage. For example, with MaxHp 40 this triggers at CurrentHp 20 or lower.
        if (isRage == false && _selfEnemy.CurrentHp <= _selfEnemy.MaxHp * 0.5f && _selfEnemy.CurrentHp > 0)
        {
            Debug.Log("dbg / hp : " + hp);
            StartCoroutine(Cor_RageMode());
        }        
    }

    private IEnumerator Cor_RageMode()
    {
        _selfEnemy.enemyActionTime = true;
        // The enemy and the player are both flagged busy for the whole transformation and are
        // cleared together at the end.
        _battleSystem.Player.enemyActionTime = true;

        isRage = true;
        yield return new WaitForSeconds(1);

        _selfEnemy.SpriteController.SetIdleIndex(1);
        
        // Waits until the animator's base layer reports the Enemy_Idle state before the shake and
        // sprite flicker start.
        yield return new WaitUntil(() => _selfEnemy.EntityAnimator.GetCurrentAnimatorStateInfo(0).IsName("Enemy_Idle"));

        _selfEnemy.transform.DOShakePosition(3f, new Vector2(0.5f, 0), 5, 90, false, true, ShakeRandomnessMode.Harmonic);
        AudioController.PlaySound(rageSnd);

        int count = 0;
        int index = 0;
        float sec = 0.6f;
        // Alternates idle sprites 1 and 2 fourteen times, and each delay is 0.8 times the last:
        // 0.6, 0.48, 0.384 seconds and so on, about 2.9 seconds in total.
        while (count < 14)
        {
            if (index == 0 || index == 2)
                index = 1;
            else
                index = 2;

            _selfEnemy.SpriteController.SetIdleIndex(index);            
            _selfEnemy.SpriteController.IdleSprite();            
            yield return new WaitForSeconds(sec);
            count++;
            sec *= 0.8f;
        }

        rageEffObj.Play();
        AudioController.PlaySound(rageDoneSnd);

        _selfEnemy.SpriteController.SetIdleIndex(3);
        _selfEnemy.attackSpriteIndex = 1;
        yield return new WaitForSeconds(1f);

        _selfEnemy.EnemyPatternSetup(_battleSystem.Player);
        yield return new WaitForSeconds(1f);

        _selfEnemy.OnHpDamagedHandler -= RageCheck;

        _selfEnemy.enemyActionTime = false;
        _battleSystem.Player.enemyActionTime = false;
    }

    private void AbilityDivision()
    {
        switch (skillIndex)
        {            
            case 0:
                StrengthAll();
                AudioController.PlaySound(_selfEnemy.EnemySO.SkillSoundList[1]);
                strengthAllEffObj.Play();
                break;            
            case 1:
                HealAll();
                AudioController.PlaySound(_selfEnemy.EnemySO.SkillSoundList[2]);
                healAllEffObj.Play();
                break;
        }

        _selfEnemy.SpriteController.SetSkillIndex(0);
        _selfEnemy.EntityAnimator.SetBool(_selfEnemy.SkillAnimBool, true);
        _selfEnemy.SkillDelayCoroutine(0.5f);
    }
    
    private void StrengthAll()
    {
        foreach (var item in _battleSystem.Enemies)
        {
            // Dead enemies are skipped, so the power buff reaches living ones only; HealAll
            // filters the same way.
            if (item.IsDead == false)
                item.AddPower(1);
        }
    }

    private void HealAll()
    {
        foreach (var item in _battleSystem.Enemies)
        {
            if (item.IsDead == false)
                item.Heal(item, healValue);
        }
    }

    private void UpdateStrengthAll()
    {
        string title = I2.Loc.LocalizationManager.GetTranslation("PatternNameDesc/Keyword_StrengthAll");
        string text = I2.Loc.LocalizationManager.GetTranslation("PatternInfoDesc/Action_StrengthAll");
        text = string.Format(text, 1);
        strengthAllDescInfo = new DescInfo() { Title = title, Description = text, Type = eAbilityType.StrengthAll };
        _descInfo = strengthAllDescInfo;
        _Icon = strengthAllIcon;
    }

    private void UpdateHealAll()
    {
        string title = I2.Loc.LocalizationManager.GetTranslation("PatternNameDesc/Keyword_HealAll");
        string text = I2.Loc.LocalizationManager.GetTranslation("PatternInfoDesc/Action_HealAll");
        // Integer Random.Range excludes its upper bound, so the +1 makes 15 possible. The rolled
        // value is both written into the text and used by HealAll.
        healValue = Random.Range(minHealValue ,maxHealValue + 1);
        text = string.Format(text, healValue);
        healAllDescInfo = new DescInfo() { Title = title, Description = text, Type = eAbilityType.HealAll };
        _descInfo = healAllDescInfo;
        _Icon = healAllIcon;
    }

    protected override void UpdateDescriptionText()
    {
        switch (skillIndex)
        {            
            case 0:
                UpdateStrengthAll();
                break;            
            case 1:
                UpdateHealAll();
                break;
        }
    }
}
