/*
 * Each pattern turn picks one of two scroll curses, Prank or Sulkiness, and never the same one
 * three times in a row. When the ability fires, that debuff is placed on a random spawned scroll
 * that has no debuff yet. The curse then stays hooked to the end of the player's turn. If the turn
 * ends first, the curse visuals play. If the scroll dissolves first, the hooks are simply removed.
 * patternIndex is shared state: SetPatternAbility writes it, and DebuffDeckAbility and
 * UpdateDescriptionText read it.
 */
using I2.Loc;
using System.Collections.Generic;
using UnityEngine;

public class DeceptiveWhisperAbility : EnemyAbilityBase
{
    [SerializeField]
    private BuffIcon prankIcon;
    [SerializeField]
    private ParticleSystem prankEff;
    [SerializeField]
    private AudioClip prankSnd;

    private DescInfo prankDescInfo;

    [SerializeField]
    private BuffIcon sulkinessIcon;
    [SerializeField]
    private ParticleSystem sulkinessEff;
    [SerializeField]
    private AudioClip sulkinessSnd;

    [SerializeField]
    private GameObject cursePlayerEff;
    [SerializeField]
    private AudioClip curseSnd;

    private DescInfo sulkinessDescInfo;

    private int prankDownStrength = 1;
    private int prankBreak = 2;
    private int sulkinessDamage = 20;

    private int patternIndex;

    private SpawnableItem curseScroll;

    List<int> patternPreList = new List<int>();

    public override void SetAbility()
    {
        _isAlwaysFirstAbility = true;
        _selfEnemy.OnAbilityHandler += DebuffDeckAbility;
        // Both texts are built, and Sulkiness runs last, so it is what _descInfo and _Icon hold
        // until the first pick.
        UpdatePrank();
        UpdateSulkiness();
    }

    public override bool SetPatternAbility(bool hidePattern)
    {
        // The integer Random.Range excludes its upper bound, so this yields 0 or 1.
        patternIndex = Random.Range(0, 2);

        // patternPreList holds the last two picks. If both match, the draw repeats until it
        // differs. Example: [0,0] forces 1, and the list becomes [0,1].
        if (patternPreList.Count == 2)
        {
            if (patternPreList[0] == patternPreList[1])
            {
                while (patternPreList.Contains(patternIndex))
                {
                    patternIndex = Random.Range(0, 2);
                }
            }

            patternPreList.Add(patternIndex);
            patternPreList.RemoveAt(0);
        }
        else
        {
            // The first two picks are only recorded.
            patternPreList.Add(patternIndex);
        }

        switch (patternIndex)
        {
            case 0:
                UpdatePrank();
                break;
            case 1:
                UpdateSulkiness();
                break;
        }

        return false;
    }

    void DebuffDeckAbility()
    {
        // Nothing happens, not even the skill animation, when no scrolls are spawned.
        if (_battleSystem.ScrollSpawner.SpawnedList.Count == 0)
            return;

        var targets = new List<SpawnableItem>();

        foreach (var item in _battleSystem.ScrollSpawner.SpawnedList)
        {
            // Only scrolls with no debuff turns yet can be cursed.
            if (item.CurrentItem.debuffTurn.Count == 0)
            {
                targets.Add(item.CurrentItem);
            }
        }

        if (targets.Count == 0)
            return;

        curseScroll = targets[Random.Range(0, targets.Count)];

        switch (patternIndex)
        {
            case 0:
                prankEff.Play();
                AudioController.PlaySound(prankSnd);
                curseScroll.SetDebuff(ScrollDebuff.Prank);
                // Records the debuff with a turn value of 0.
                curseScroll.SetDebuffTurn(ScrollDebuff.Prank, 0);
                _selfEnemy.SpriteController.SetSkillIndex(0);
                break;
            case 1:
                sulkinessEff.Play();
                AudioController.PlaySound(sulkinessSnd);
                curseScroll.SetDebuff(ScrollDebuff.Sulkiness);
                curseScroll.SetDebuffTurn(ScrollDebuff.Sulkiness, 0);
                _selfEnemy.SpriteController.SetSkillIndex(1);
                break;
        }

        _selfEnemy.EntityAnimator.SetBool(_selfEnemy.SkillAnimBool, true);
        _selfEnemy.SkillDelayCoroutine(0.5f);

        // Both hooks are added on every successful cast and are removed together in
        // DissolveAction.
        _battleSystem.OnMyTurnEnded += CurseAction;
        curseScroll.OnDissolved += DissolveAction;
    }

    void CurseAction()
    {
        StartCoroutine(Cor_CurseAction());
    }

    public System.Collections.IEnumerator Cor_CurseAction()
    {
        // enemyActionTime stays true for the one-second wait and is cleared after it.
        _battleSystem.Player.enemyActionTime = true;
        _selfEnemy.EntityAnimator.SetBool(_selfEnemy.SkillAnimBool, true);
        _selfEnemy.SkillDelayCoroutine(2f);

        AudioController.PlaySound(curseSnd);

        PlayEffect(cursePlayerEff, _battleSystem.Player.EffectTrs, 2f);
        _selfEnemy.CameraShake();

        yield return new WaitForSeconds(1f);
        // Removes both hooks, so the curse plays once per cursed scroll.
        DissolveAction();

        _battleSystem.Player.enemyActionTime = false;
    }

    void DissolveAction()
    {
        _battleSystem.OnMyTurnEnded -= CurseAction;
        curseScroll.OnDissolved -= DissolveAction;
    }

    void UpdatePrank()
    {
        var title = LocalizationManager.GetTranslation("PatternNameDesc/Keyword_Prank");
        var desc = LocalizationManager.GetTranslation("PatternInfoDesc/Action_Prank");
        // Format arguments are the strength reduction 1 and the break value 2.
        desc = string.Format(desc, prankDownStrength, prankBreak);

        prankDescInfo = new DescInfo { Title = title, Description = desc, Type = eAbilityType.Prank };

        _descInfo = prankDescInfo;
        _Icon = prankIcon;
    }

    void UpdateSulkiness()
    {
        var title = LocalizationManager.GetTranslation("PatternNameDesc/Keyword_Sulkiness");
        var desc = LocalizationManager.GetTranslation("PatternInfoDesc/Action_Sulkiness");
        desc = string.Format(desc, sulkinessDamage);

        sulkinessDescInfo = new DescInfo { Title = title, Description = desc, Type = eAbilityType.Sulkiness };

        _descInfo = sulkinessDescInfo;
        _Icon = sulkinessIcon;
    }

    protected override void UpdateDescriptionText()
    {
        // Localization refreshes the text for whichever curse is currently picked.
        switch (patternIndex)
        {
            case 0:
                UpdatePrank();
                break;
            case 1:
                UpdateSulkiness();
                break;
        }
    }
}
