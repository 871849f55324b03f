/*
 * Runs an enemy that picks one of two ordinary patterns at random on each selection and returns
 * index 2 on the fourth selection. The ability event starts a coroutine that shakes the enemy for
 * 1.5 seconds, gives the player 10 poison stacks and then deals 999 damage to the enemy itself.
 * The last two random picks are kept so that three identical picks cannot come in a row.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// [Enemy 13] 병든 한쪽 다리의 유령
/// 턴이 되면 자폭
/// </summary>
public class OneLeggedPlaguePhantomAbility : EnemyAbilityBase
{
    [SerializeField] private BuffIcon toxicSelfDestructionIcon;
    [SerializeField] private ParticleSystem toxicSelfDestructionParticle;
    [SerializeField] private AudioClip toxicSelfDestructionBeforeSnd;
    [SerializeField] private AudioClip toxicSelfDestructionSnd;

    private int toxicCount = 10;
    private int toxicTurn = 4;

    private List<int> patternPreList = new List<int>();

    private int patternIndex;

    public override void SetAbility()
    {
        toxicSelfDestructionParticle.Stop();
        _isSelectPattern = true;
        _selfEnemy.OnAbilityHandler += ToxicSelfDestruction;
        UpdateDescriptionText();
    }

    public override int SelectPatternIndex()
    {
        // toxicTurn starts at 4, so the fourth call reaches 0 and returns 2. Later calls go
        // negative and fall through to the random pick.
        toxicTurn--;
        if (toxicTurn == 0)
            return 2;

        patternIndex = Random.Range(0, 2);
        // When two picks are stored and both are equal, for example 1,1, the loop re-rolls until
        // it gets the other value, so a third 1 cannot follow. The list then slides to hold only
        // the latest two picks.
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
            patternPreList.Add(patternIndex);

        return patternIndex;
    }

    private void ToxicSelfDestruction() => StartCoroutine(Cor_ToxicSelfDestruction());

    private IEnumerator Cor_ToxicSelfDestruction()
    {
        // enemyActionTime stays true through the whole windup and is cleared only after the
        // self-damage.
        _selfEnemy.enemyActionTime = true;
        _selfEnemy.SpriteController.SetSkillIndex(1);
        _selfEnemy.EntityAnimator.SetBool(_selfEnemy.SkillAnimBool, true);

        AudioController.PlaySound(toxicSelfDestructionBeforeSnd);
        _selfEnemy.transform.DOShakePosition(1.5f, new Vector2(0.5f, 0), 30, 90, false, true, ShakeRandomnessMode.Harmonic);
        yield return new WaitForSeconds(1.5f);

        AudioController.PlaySound(toxicSelfDestructionSnd);
        _selfEnemy.CameraShake();
        toxicSelfDestructionParticle.Play();

        // Adds toxicCount stacks (10 by default) of the poison debuff to the player.
        _battleSystem.Player.StatusMgr.AddBuff(_battleSystem.Player.StatusMgr.GetDebuffBaseForType(eDebuffType.Poison), toxicCount);
        _selfEnemy.TakeDamage(999, _selfEnemy);

        _selfEnemy.enemyActionTime = false;
    }

    protected override void UpdateDescriptionText()
    {
        string title = I2.Loc.LocalizationManager.GetTranslation("PatternNameDesc/Keyword_ToxicSelfDestruction");
        string text = I2.Loc.LocalizationManager.GetTranslation("PatternInfoDesc/Action_ToxicSelfDestruction");
        text = string.Format(text, toxicCount);
        DescInfo desc = new DescInfo() { Title = title, Description = text, Type = eAbilityType.ToxicSelfDestruction };
        _descInfo = desc;
        _Icon = toxicSelfDestructionIcon;
    }
}
