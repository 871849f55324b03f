/*
 * Gives the enemy one Abuse skill that leaves a timed debuff item on the player. When the skill
 * fires, Abuse shows the item and subscribes two battle-system handlers. AbuseAbility runs at the
 * end of each player turn and deals damage if more than four scrolls are collected. AbuseTurnDown
 * runs at each enemy start and counts the item down. RemoveAbuseDebuff unsubscribes both handlers
 * and hides the item. SelectPatternIndex reads whether the item exists.
 */
using I2.Loc;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BigFacedOgreAbility : EnemyAbilityBase
{
    [SerializeField] private BuffIcon abuseIcon;
    [SerializeField] private GameObject abusePlayerEff;
    [SerializeField] private AudioClip abuseSnd;

    private int abuseDeckCount = 5;
    private int abuseDamage = 10;
    private int abuseTurn = 2;

    private DescInfo abuseDescInfo;
    private DescInfo abuseDebuffDescInfo;
    private UIEntityBuffItem abuseDebuffItem;

    public override void SetAbility()
    {
        _isSelectPattern = true;
        _selfEnemy.OnAbilityHandler += Abuse;
        UpdateDescriptionText();
    }
    public override int SelectPatternIndex()
    {
        // The item reference doubles as the "debuff active" flag; it is cleared only in
        // RemoveAbuseDebuff, so pattern 1 is reported exactly while the debuff is on the player.
        if (abuseDebuffItem == null)
        {
            return 0;
        }
        return 1;
    }
    private void Abuse()
    {
        PlayEffect(abusePlayerEff, _battleSystem.Player.EffectTrs, 2);
        AudioController.PlaySound(abuseSnd);
        _selfEnemy.EntityAnimator.SetBool(_selfEnemy.SkillAnimBool, true);
        _selfEnemy.SkillDelayCoroutine(0.5f);
        RemoveAbuseDebuff();
        // The 2 passed here is the starting count shown on the item; AbuseTurnDown lowers the
        // item's value by one at each enemy start.
        abuseDebuffItem = EnemyActionManager.instance.ShowAbilityItem(_battleSystem.Player.BuffParent, 2, abuseDebuffDescInfo, abuseIcon);
        _battleSystem.Player.BuffAbilityList.Add(abuseDebuffItem);
        // These handlers stay subscribed until the debuff runs out. Casting Abuse again while it
        // is active first removes the previous debuff and its handlers, so only one pair exists.
        _battleSystem.OnEnemyStartHandler += AbuseTurnDown;
        _battleSystem.OnMyTurnEnded += AbuseAbility;
    }
    private void AbuseAbility()
    {
        // 패턴이 발동하는 공간
        if (_battleSystem.Player.ScrollCollector.CollectedScrolls.Count > 4)
        {
            StartCoroutine(Cor_AbuseAbility());
        }
    }

    private IEnumerator Cor_AbuseAbility()
    {
        // enemyActionTime stays true for about 0.7 seconds, covering the pause before the hit and
        // the pause after it.
        _battleSystem.Player.enemyActionTime = true;
        yield return new WaitForSeconds(0.2f);
        _battleSystem.Player.TakeDamage(abuseDamage);
        yield return new WaitForSeconds(0.5f);
        _battleSystem.Player.enemyActionTime = false;
    }

    // 턴이 넘어가는 공간
    private void AbuseTurnDown()
    {
        if (abuseDebuffItem != null)
        {
            int abuseDebuffIndex = _battleSystem.Player.BuffAbilityList.IndexOf(abuseDebuffItem);
            // Example: if the item reports 2, the first enemy start redraws it showing 1; at the
            // next one the result is 0, below 1, so the debuff is removed and both handlers
            // unsubscribed.
            int abuseBuffTurnDown = abuseDebuffItem.GetValue() - 1;

            if (abuseBuffTurnDown < 1)
            {
                RemoveAbuseDebuff();
                return;
            }

            _battleSystem.Player.BuffAbilityList[abuseDebuffIndex].ShowBuffItem(abuseBuffTurnDown, abuseIcon);
            abuseDebuffItem = _battleSystem.Player.BuffAbilityList[abuseDebuffIndex];
        }
    }

    private void RemoveAbuseDebuff()
    {
        if (abuseDebuffItem != null)
        {
            _battleSystem.OnEnemyStartHandler -= AbuseTurnDown;
            _battleSystem.OnMyTurnEnded -= AbuseAbility;
            _battleSystem.Player.BuffAbilityList.Remove(abuseDebuffItem);
            abuseDebuffItem.gameObject.SetActive(false);
            abuseDebuffItem = null;

        }
    }

    private void UpdateAbuse()
    {
        string patternName = LocalizationManager.GetTranslation(_patternNameLoc + "Keyword_Abuse");
        string patternDesc = LocalizationManager.GetTranslation(_patternDescLoc + "Action_Abuse");
        // Placeholders are {0} turns, {1} scroll count and {2} damage; the debuff text below takes
        // only count and damage as {0} and {1}.
        patternDesc = string.Format(patternDesc, abuseTurn, abuseDeckCount, abuseDamage);
        abuseDescInfo = new DescInfo { Title = patternName, Description = patternDesc, Type = eAbilityType.Abuse };
        _descInfo = abuseDescInfo;
        _Icon = abuseIcon;
    }

    private void UpdateAbuseDebuff()
    {
        string patternName = LocalizationManager.GetTranslation(_patternNameLoc + "Keyword_Abuse");
        string patternDesc = LocalizationManager.GetTranslation(_patternDescLoc + "Action_AbuseDebuff");
        patternDesc = string.Format(patternDesc, abuseDeckCount, abuseDamage);
        abuseDebuffDescInfo = new DescInfo { Title = patternName, Description = patternDesc, Type = eAbilityType.Abuse };
        // Only an item currently on the player gets its text refreshed; a later cast picks up
        // abuseDebuffDescInfo when it creates the item.
        if (abuseDebuffItem != null)
        {
            int abuseDebuffIndex = _battleSystem.Player.BuffAbilityList.IndexOf(abuseDebuffItem);
            _battleSystem.Player.BuffAbilityList[abuseDebuffIndex].SetDescInfo(abuseDebuffDescInfo);
        }
    }

    protected override void UpdateDescriptionText()
    {
        // UpdateAbuseDebuff does not touch _descInfo or _Icon, so the enemy's shown intent stays
        // the Abuse text.
        UpdateAbuse();
        UpdateAbuseDebuff();
    }
}
