/*
 * Drives a two-skill enemy. The first pick is always Loss, which puts a debuff item on the player
 * and turns off the player's expected path line. Every later pick is Darkness, which spawns
 * obstruction scrolls. SelectPatternIndex stores the index and refreshes the texts, and
 * AbilityBranch, hooked to the enemy's ability event, acts on it. Indices 1 and 2 both mean
 * Darkness, so the no-triple-repeat rule alternates between two values without changing the skill.
 */
using I2.Loc;
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;

public class ManifestationOfShadowsAbility : EnemyAbilityBase
{
    [SerializeField] private SpawnableSO darknessObstructionSO;

    [SerializeField] private BuffIcon lossIcon;
    [SerializeField] private BuffIcon darknessIcon;

    [SerializeField] private GameObject lossPlayerEff;
    [SerializeField] private AudioClip lossSnd;
    [SerializeField] private AudioClip darknessSnd;

    private int darknessCount = 3; // 스크롤을 볼 수 없는 횟수
    private UIEntityBuffItem lossDebuffItem;
    private bool isFirstTurn = true;

    private DescInfo lossDescInfo;
    private DescInfo darknessDescInfo;

    /// <summary>
    /// Tracks only the picks after the first, so the forced Loss never counts toward a repeat.
    /// </summary>
    private List<int> patternPreList = new List<int>();
    private int patternIndex;

    // Ability 레벨 설정 
    public override void SetAbility()
    {
        // 패턴 순서를 출력하는데 0번이(Loss)이 항상 정해지지만 내부 로직에서 정해진 값(array index)이 바뀔 수 있어 0, 1, 2번 index로 각각을 받아 처리
        _isSelectPattern = true;
        _selfEnemy.OnAbilityHandler += AbilityBranch;
        UpdateLoss();
        UpdateDarkness();
    }

    // 시작시 강제로 Loss(Rod)걸림 -> 이후 부터는 Darkness, Darkness
    public override int SelectPatternIndex()
    {
        if (isFirstTurn)
        {
            patternIndex = 0;
            isFirstTurn = false;
        }
        else
        {
            // Later picks roll 1 or 2; both are handled as Darkness in AbilityBranch.
            patternIndex = Random.Range(1, 3);

            if (patternPreList.Count == 2)
            {
                // Example: history [1, 1] rerolls until 2 comes up, and the window then becomes
                // [1, 2].
                if (patternPreList[0] == patternPreList[1])
                {
                    while (patternPreList.Contains(patternIndex))
                    {
                        patternIndex = Random.Range(1, 3);
                    }
                }
                patternPreList.Add(patternIndex);
                patternPreList.RemoveAt(0);
            }
            else
            {
                patternPreList.Add(patternIndex);
            }
        }
        UpdateDescriptionText();
        return patternIndex;
    }

    private void AbilityBranch()
    {
        switch (patternIndex)
        {
            case 0:
                _selfEnemy.SpriteController.SetSkillIndex(1);
                Loss();
                break;
            case 1:
            case 2:
                _selfEnemy.SpriteController.SetSkillIndex(2);
                Darkness();
                break;
        }
        _selfEnemy.EntityAnimator.SetBool(_selfEnemy.SkillAnimBool, true);
        _selfEnemy.SkillDelayCoroutine(0.5f);
    }

    private void Loss()
    {
        PlayEffect(lossPlayerEff, _battleSystem.Player.EffectTrs);
        AudioController.PlaySound(lossSnd);
        // Shown with value 0; the item stays on the player's buff list, and UpdateLoss keeps its
        // text current.
        lossDebuffItem = EnemyActionManager.instance.ShowAbilityItem(_battleSystem.Player.BuffParent, 0, lossDescInfo, lossIcon);
        _battleSystem.Player.BuffAbilityList.Add(lossDebuffItem);
        _battleSystem.Player.IsViewExpectedPathLine = false;
    }

    private void Darkness()
    {
        AudioController.PlaySound(darknessSnd);
        // i is fixed at darknessCount and j counts up, so three obstruction scrolls spawn per
        // cast.
        for (int i = darknessCount, j = 0; j < i; j++)
        {
            SpawnObjectInfo soInfo = new SpawnObjectInfo(new DeckData(darknessObstructionSO), 0);
            ScrollSpawner.instance.Spawn(soInfo);
        }
    }

    private void UpdateLoss()
    {
        string patternName = LocalizationManager.GetTranslation(_patternNameLoc + "Keyword_Loss");
        string patternDesc = LocalizationManager.GetTranslation(_patternDescLoc + "Action_Loss");
        lossDescInfo = new DescInfo { Title = patternName, Description = patternDesc, Type = eAbilityType.Loss };
        // Rewrites the text of the Loss item already on the player, if any, even on turns that
        // pick Darkness.
        if (lossDebuffItem != null)
        {
            int lossIndex = _battleSystem.Player.BuffAbilityList.IndexOf(lossDebuffItem);
            _battleSystem.Player.BuffAbilityList[lossIndex].SetDescInfo(lossDescInfo);
        }

        // Only the Loss pick makes this the enemy's shown intent. patternIndex is still 0 during
        // SetAbility, but UpdateDarkness runs right after there and overwrites it.
        if (patternIndex == 0)
        {
            _descInfo = lossDescInfo;
            _Icon = lossIcon;
        }
    }

    private void UpdateDarkness()
    {
        string patternName = LocalizationManager.GetTranslation(_patternNameLoc + "Keyword_Darkness");
        string patternDesc = LocalizationManager.GetTranslation(_patternDescLoc + "Action_Darkness");
        patternDesc = string.Format(patternDesc, darknessCount);
        darknessDescInfo = new DescInfo { Title = patternName, Description = patternDesc, Type = eAbilityType.Darkness };
        _descInfo = darknessDescInfo;
        _Icon = darknessIcon;
    }

    protected override void UpdateDescriptionText()
    {
        UpdateLoss();
        // Loss is refreshed every time so the player's debuff item text stays current; Darkness
        // becomes the shown intent only on non-zero picks.
        if (patternIndex != 0)
        {
            UpdateDarkness();
        }
    }
}
