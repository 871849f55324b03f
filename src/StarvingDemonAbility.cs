/*
 * Runs an enemy whose pattern selection returns 0 three times and then 1 on the fourth call. Its
 * ability event plays a self-destruct: a 1.5-second shake, then an attack on the player for 30 and
 * 999 damage to itself. AbilityComputeState recomputes the shown damage through the enemy's damage
 * computation and pushes it into the icon and the description.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

/// <summary>
/// [Enemy 03] 굶주린 악마
/// 4번째 턴에 자폭
/// </summary>
public class StarvingDemonAbility : EnemyAbilityBase
{
    private int bombDamage = 30;
    private int bombCount = 4;

    [SerializeField] private BuffIcon selfDestructionIcon;
    [SerializeField] private GameObject selfDestructionParticle;
    [SerializeField] private AudioClip selfDestructionBeforeSnd;
    [SerializeField] private AudioClip selfDestructionSnd;

    private int tempBombDamage;

    public override void SetAbility()
    {
        selfDestructionParticle.SetActive(false);
        _isSelectPattern = true;
        _selfEnemy.OnAbilityHandler += SelfDestruction;
        UpdateDescriptionText();
    }

    public override int SelectPatternIndex()
    {
        // bombCount starts at 4, so calls one to three return 0 and the fourth returns 1. Later
        // calls go below zero and return 0 again.
        bombCount--;
        if (bombCount == 0)
            return 1;
        else        
            return 0;
        
    }

    private void SelfDestruction() => StartCoroutine(Cor_SelfDestruction());

    private IEnumerator Cor_SelfDestruction()
    {
        _selfEnemy.enemyActionTime = true;
        _selfEnemy.SpriteController.SetSkillIndex(1);
        _selfEnemy.EntityAnimator.SetBool(_selfEnemy.SkillAnimBool, true);

        AudioController.PlaySound(selfDestructionBeforeSnd);
        _selfEnemy.transform.DOShakePosition(1.5f, new Vector2(0.5f, 0), 30, 90, false, true, ShakeRandomnessMode.Harmonic);
        yield return new WaitForSeconds(1.5f);

        AudioController.PlaySound(selfDestructionSnd);
        _selfEnemy.CameraShake();
        selfDestructionParticle.SetActive(true);

        // Passes the base bombDamage. Here, tempBombDamage feeds only the icon value and the
        // description text.
        _selfEnemy.Attack(_battleSystem.Player, bombDamage);
        _selfEnemy.TakeDamage(999, _selfEnemy);
        _selfEnemy.enemyActionTime = false;
    }

    public override void AbilityComputeState(UIEntityBuffItem item)
    {
        // tempBombDamage must be computed before UpdateDescriptionText, which formats it into the
        // text. Until this method runs, the text shows 0.
        tempBombDamage = _selfEnemy.EnemyComputeDamage(bombDamage);
        UpdateDescriptionText();

        item.SetValueText(tempBombDamage, bombDamage);
        item.SetDescInfo(_descInfo);
    }

    protected override void UpdateDescriptionText()
    {
        string title = I2.Loc.LocalizationManager.GetTranslation("PatternNameDesc/Keyword_SelfDestruction");
        string text = I2.Loc.LocalizationManager.GetTranslation("PatternInfoDesc/Action_SelfDestruction");
        text = string.Format(text, tempBombDamage);
        DescInfo desc = new DescInfo() { Title = title, Description = text, Type = eAbilityType.SelfDestruction };
        _descInfo = desc;
        _Icon = selfDestructionIcon;
    }
}
