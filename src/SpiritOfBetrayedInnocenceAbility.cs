/*
 * Runs an enemy that chooses its skill in SetPatternAbility: Karma if the player carries no karma
 * icon, otherwise Silence. Karma puts a two-turn debuff icon on the player, and until it expires
 * the player takes 2 damage shortly after each shield gain; KarmaTurnDown lowers the count at each
 * enemy-turn start. Silence marks the first collected scroll as used once deck collection ends,
 * and its icon is removed then or at the next enemy-turn start. The Update methods rebuild the
 * text for both skills and for the player's karma icon.
 */
using Lean.Pool;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// [Enemy 06] 무고한 배신의 영혼
/// 음소거: 첫번째 스크롤을 파괴
/// 업보: 2턴 동안 쉴드를 얻을 때마다 플레이어 데미지 2를 입힘
/// </summary>
public class SpiritOfBetrayedInnocenceAbility : EnemyAbilityBase
{
    [SerializeField] private GameObject silenceObj;

    [SerializeField] private BuffIcon karmaIcon;
    [SerializeField] private GameObject karmaPlayerEff;
    [SerializeField] private AudioClip karmaSnd;

    [SerializeField] private BuffIcon silenceIcon;

    [SerializeField] private GameObject silencePlayerEff;
    [SerializeField] private AudioClip silenceSnd;

    private DescInfo karmaDescInfo;
    private DescInfo karmaDebuffDescInfo;
    private DescInfo silenceDescInfo;

    private UIEntityBuffItem karmaDebuffItem;
    private UIEntityBuffItem silenceDebuffItem;

    private int karmaDamage = 2;
    private int karmaTurn = 2;

    private int skillIndex;    

    public override void SetAbility()
    {
        _isAlwaysFirstAbility = true;
        _selfEnemy.OnAbilityHandler += AbilityDivision;
        // Stays registered for the whole battle, so a Silence icon still showing when the next
        // enemy turn starts is removed, even if no scroll was taken.
        _battleSystem.OnEnemyStartHandler += RemoveSilenceItem;
        UpdateKarma();
        UpdateSilence();
        UpdateKarmaDebuff();
    }

    /// <summary>
    /// Chooses the skill from whether a karma icon exists: null picks Karma (index 0), anything
    /// else picks Silence (index 1). The method returns false in both cases.
    /// </summary>
    public override bool SetPatternAbility(bool hidePattern)
    {
        if (karmaDebuffItem == null)
        {
            UpdateKarma();
            skillIndex = 0;
        }
        else
        {
            UpdateSilence();
            skillIndex = 1;
        }
        
        return false;
    }

    private void AbilityDivision()
    {
        switch (skillIndex)
        {
            case 0:
                Karma();
                _selfEnemy.SpriteController.SetSkillIndex(0);
                break;
            case 1:
                Silence();
                _selfEnemy.SpriteController.SetSkillIndex(1);
                break;
        }

        _selfEnemy.EntityAnimator.SetBool(_selfEnemy.SkillAnimBool, true);
        _selfEnemy.SkillDelayCoroutine(0.5f);
    }

    private void Karma()
    {
        PlayEffect(karmaPlayerEff, _battleSystem.Player.EffectTrs, 2f);
        AudioController.PlaySound(karmaSnd);

        // KarmaTurnDown later counts down from the value this item reports through GetValue.
        karmaDebuffItem = EnemyActionManager.instance.ShowAbilityItem(_battleSystem.Player.BuffParent, 2, karmaDebuffDescInfo, karmaIcon, false);
        _battleSystem.Player.BuffAbilityList.Add(karmaDebuffItem);
        // Both handlers stay subscribed until RemoveKarmaDebuff detaches them, so the shield
        // damage lasts exactly as long as the icon.
        _battleSystem.OnEnemyStartHandler += KarmaTurnDown;
        _battleSystem.Player.OnGetShieldHandler += KarmaAbility;
    }

    private void KarmaAbility() => StartCoroutine(Cor_KarmaAbility());

    private IEnumerator Cor_KarmaAbility()
    {
        // The damage lands 0.2 seconds after the shield event rather than inside it.
        yield return new WaitForSeconds(0.2f);
        _battleSystem.Player.DebuffTakeDamage(karmaDamage);
    }

    private void KarmaTurnDown()
    {
        if (karmaDebuffItem != null)
        {
            int index = _battleSystem.Player.BuffAbilityList.IndexOf(karmaDebuffItem);

            // Example: an icon at 2 drops to 1 at the next enemy turn and stays. At the turn after
            // that, 0 is below 1, so the debuff is removed.
            int value = karmaDebuffItem.GetValue() - 1;
            if (value < 1)
            {
                RemoveKarmaDebuff();
                return;
            }

            // Redraws the same list entry with the lowered value and keeps karmaDebuffItem
            // pointing at that entry.
            _battleSystem.Player.BuffAbilityList[index].ShowBuffItem(value, karmaIcon, false);
            karmaDebuffItem = _battleSystem.Player.BuffAbilityList[index];
        }
    }

    private void RemoveKarmaDebuff()
    {
        if (karmaDebuffItem != null)
        {
            _battleSystem.OnEnemyStartHandler -= KarmaTurnDown;
            _battleSystem.Player.OnGetShieldHandler -= KarmaAbility;
            _battleSystem.Player.BuffAbilityList.Remove(karmaDebuffItem);
            // The icon is deactivated rather than destroyed. Setting the field to null is what
            // lets SetPatternAbility choose Karma again.
            karmaDebuffItem.gameObject.SetActive(false);
            karmaDebuffItem = null;
        }
    }

    private void Silence()
    {
        PlayEffect(silencePlayerEff, _battleSystem.Player.EffectTrs, 2f);
        AudioController.PlaySound(silenceSnd);

        silenceDebuffItem = EnemyActionManager.instance.ShowAbilityItem(_battleSystem.Player.BuffParent, 0, silenceDescInfo, silenceIcon, false);
        _battleSystem.Player.BuffAbilityList.Add(silenceDebuffItem);
        UpdateSilence();
        _battleSystem.OnDeckCollectEnd += RemoveFirstScroll;
    }

    private void RemoveFirstScroll()
    {
        // If no scroll has been collected yet, the handler stays subscribed and tries again at the
        // next collection end.
        if (_battleSystem.Player.ScrollCollector.CollectedScrolls.Count != 0)
        {
            _battleSystem.Player.ScrollCollector.GetFirstCollectedScroll(out CollectedScroll collectedScroll);
            LeanPool.Despawn(LeanPool.Spawn(silenceObj, collectedScroll.orbObject.transform, false), 1f);
            // The scroll is flagged as used rather than removed. The pooled effect spawned on its
            // orb is despawned after one second.
            collectedScroll.isUsed = true;
            _battleSystem.OnDeckCollectEnd -= RemoveFirstScroll;
            RemoveSilenceItem();
        }
    }

    private void RemoveSilenceItem()
    {
        if (silenceDebuffItem != null)
        {
            _battleSystem.OnDeckCollectEnd -= RemoveFirstScroll;
            _battleSystem.Player.BuffAbilityList.Remove(silenceDebuffItem);
            silenceDebuffItem.gameObject.SetActive(false);
            silenceDebuffItem = null;
        }
    }

    private void UpdateKarma()
    {
        string title = I2.Loc.LocalizationManager.GetTranslation("PatternNameDesc/Keyword_Karma");
        string text = I2.Loc.LocalizationManager.GetTranslation("PatternInfoDesc/Action_Karma");
        // The Karma text takes the turn count as its first placeholder and the damage as its
        // second, 2 and 2 by default.
        text = string.Format(text, karmaTurn, karmaDamage);
        karmaDescInfo = new DescInfo() { Title = title, Description = text, Type = eAbilityType.Karma };
        _descInfo = karmaDescInfo;
        _Icon = karmaIcon;
    }

    private void UpdateKarmaDebuff()
    {
        string title = I2.Loc.LocalizationManager.GetTranslation("PatternNameDesc/Keyword_Karma");
        string text = I2.Loc.LocalizationManager.GetTranslation("PatternInfoDesc/Action_KarmaDebuff");
        text = string.Format(text, karmaDamage);
        karmaDebuffDescInfo = new DescInfo() { Title = title, Description = text, Type = eAbilityType.Karma };

        // If the debuff is already on the player, the matching entry in the player's list gets the
        // new text, so a language change reaches it.
        if (karmaDebuffItem != null)
        {
            int index = _battleSystem.Player.BuffAbilityList.IndexOf(karmaDebuffItem);
            _battleSystem.Player.BuffAbilityList[index].SetDescInfo(karmaDebuffDescInfo);
        }
    }

    private void UpdateSilence()
    {
        string title = I2.Loc.LocalizationManager.GetTranslation("PatternNameDesc/Keyword_Silence");
        string text = I2.Loc.LocalizationManager.GetTranslation("PatternInfoDesc/Action_Silence");
        silenceDescInfo = new DescInfo() { Title = title, Description = text, Type = eAbilityType.Silence };
        _descInfo = silenceDescInfo;
        _Icon = silenceIcon;
        if(silenceDebuffItem != null)
        {
            int index = _battleSystem.Player.BuffAbilityList.IndexOf(silenceDebuffItem);
            _battleSystem.Player.BuffAbilityList[index].SetDescInfo(silenceDescInfo);
        }
    }

    protected override void UpdateDescriptionText()
    {
        switch (skillIndex)
        {
            case 0:
                UpdateKarma();
                break;
            case 1:
                UpdateSilence();
                break;
        }
        UpdateKarmaDebuff();
    }
}
