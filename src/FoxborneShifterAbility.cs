/*
 * Runs a two-phase enemy. In the normal phase, lethal damage instead sets HP to 1 and plays a
 * transformation into beast mode with 370 max HP. In beast mode, dropping to 40 HP or less plays a
 * further rage transformation. HpCheck, hooked in SetAbility, starts these coroutines, and
 * SelectPatternIndex reads the two mode flags to choose from patterns 0–1, patterns 2–3, or the
 * one-time rage patterns 4 and 5.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class FoxborneShifterAbility : EnemyAbilityBase
{
    private bool isBeastMode;
    private bool isRageMode;

    [SerializeField] private ParticleSystem beastEff;
    [SerializeField] private ParticleSystem beastDoneEff;
    [SerializeField] private AudioClip beastSnd;
    [SerializeField] private AudioClip beast2Snd;
    [SerializeField] private AudioClip beastDoneSnd;
    [SerializeField] private ParticleSystem rageEff;
    [SerializeField] private ParticleSystem rageDoneEff;
    [SerializeField] private AudioClip rageSnd; 
    [SerializeField] private AudioClip rageDoneSnd;


    private bool isUseBuffPattern;
    private bool isUseAttackFivePattern;

    private int beastHp = 370;
    private int beastRageHp = 40;

    /// <summary>
    /// Last two picks, used to stop the same pattern three times in a row; the one-time rage
    /// patterns are not recorded.
    /// </summary>
    private List<int> preAbilityIndexList = new List<int>();

    public override void SetAbility()
    {
        _isSelectPattern = true;
        _selfEnemy.OnHpDamagedHandler += HpCheck;
    }

    public override int SelectPatternIndex()
    {
        int patternIndex = 0;
        if (!isBeastMode)
        {
            // After two equal picks the other one is forced, so [1,1] gives 0; otherwise
            // Random.Range(0, 2) yields 0 or 1.
            if (preAbilityIndexList.Count == 2 && preAbilityIndexList[0] == preAbilityIndexList[1])
            {
                patternIndex = (preAbilityIndexList[0] == 0) ? 1 : 0;
            }
            else
            {
                patternIndex = Random.Range(0, 2);
            }

            preAbilityIndexList.Add(patternIndex);
            if (preAbilityIndexList.Count == 3)
            {
                preAbilityIndexList.RemoveAt(0);
            }
        }
        else
        {
            if (isRageMode)
            {
                // In rage mode, pattern 4 and then pattern 5 are each returned once before the
                // beast rotation resumes.
                if (!isUseBuffPattern)
                {
                    isUseBuffPattern = true;
                    patternIndex = 4;
                    return patternIndex;
                }

                if (!isUseAttackFivePattern)
                {
                    isUseAttackFivePattern = true;
                    patternIndex = 5;
                    return patternIndex;
                }
            }
            // Same rule as the normal pool, and entries left over from it still count: [0,0] gives
            // 2 here because its first entry is not 2.
            if (preAbilityIndexList.Count == 2 && preAbilityIndexList[0] == preAbilityIndexList[1])
            {
                patternIndex = (preAbilityIndexList[0] == 2) ? 3 : 2;
            }
            else
            {
                patternIndex = Random.Range(2, 4);
            }
            preAbilityIndexList.Add(patternIndex);
            if (preAbilityIndexList.Count == 3)
            {
                preAbilityIndexList.RemoveAt(0);
            }
        }


        return patternIndex;
    }

    private void HpCheck(int damage)
    {
        // Lethal damage in normal mode is cancelled by setting HP to 1 before the transformation
        // starts.
        if (!isBeastMode)
        {
            if (_selfEnemy.CurrentHp <= 0)
            {
                _selfEnemy.Stats.SetCurrentHp(1);
                StartCoroutine(Cor_BeastMode());
            }

            return;
        }

        if (isRageMode) return;
        // Rage starts only while alive with 1–40 HP; isRageMode is set at the start of
        // Cor_RageMode, so later hits do not start it twice.
        if (!(_selfEnemy.CurrentHp > 0) || !(_selfEnemy.CurrentHp <= beastRageHp)) return;
        StartCoroutine(Cor_RageMode());
    }

    private IEnumerator Cor_BeastMode()
    {
        _selfEnemy.enemyActionTime = true;
        _battleSystem.Player.enemyActionTime = true;
        // The bar is drawn empty first; HP is raised to 370 now, but the bar is refilled only
        // after the animation.
        _selfEnemy.UiEntityStatPanel.StatHealthBar.Setup(_selfEnemy.MaxHp, 0, false, false);
        _selfEnemy.Stats.SetMaxHp(beastHp);
        _selfEnemy.Stats.SetCurrentHp(beastHp);
        yield return null;
        _selfEnemy.SpriteController.SetIdleIndex(3);
        // Waits one frame, then until the animator reaches Enemy_Idle, before the sequence begins.
        yield return new WaitUntil(() => _selfEnemy.EntityAnimator.GetCurrentAnimatorStateInfo(0).IsName("Enemy_Idle"));
        Camera.main.DOShakePosition(3.2f, 0.1f, 10, 90f, false, ShakeRandomnessMode.Harmonic);
        AudioController.PlaySound(beastSnd);
        AudioController.PlaySound(beast2Snd);
        var count = 0;
        var spriteIndex = 0;
        // Each of the 14 steps lasts 0.8 times the previous one, starting at 0.6 s, for about 2.87
        // s in all; steps 0–8 show sprite 3 and steps 9–13 show sprite 4.
        var sec = 0.6f;
        while (count < 14)
        {
            if (count <= 8)
            {
                spriteIndex = 3;
                if (!beastEff.isPlaying)
                {
                    beastEff.Play();
                }
            }
            else
            {
                spriteIndex = 4;
            }

            _selfEnemy.SpriteController.SetIdleIndex(spriteIndex);
            _selfEnemy.SpriteController.IdleSprite();
            yield return new WaitForSeconds(sec);
            count++;
            sec *= 0.8f;
        }

        beastEff.Stop();
        AudioController.PlaySound(beastDoneSnd);
        beastDoneEff.Play();
        _selfEnemy.SetHitEffect(1);
        _selfEnemy.SetHitSound(1);
        _selfEnemy.SpriteController.SetIdleIndex(1);
        _selfEnemy.attackSpriteIndex = 1;
        _selfEnemy.UiEntityStatPanel.StatHealthBar.Setup(_selfEnemy.MaxHp, _selfEnemy.CurrentHp, false, false);
        // Beast mode is switched on before EnemyPatternSetup runs.
        isBeastMode = true;
        _selfEnemy.EnemyPatternSetup(_battleSystem.Player);
        yield return new WaitForSeconds(1f);
        _selfEnemy.enemyActionTime = false;
        _battleSystem.Player.enemyActionTime = false;
    }

    private IEnumerator Cor_RageMode()
    {
        _selfEnemy.enemyActionTime = true;
        _battleSystem.Player.enemyActionTime = true;
        // Set before the first yield, so HpCheck cannot start this coroutine again.
        isRageMode = true;
        yield return null;
        _selfEnemy.SpriteController.SetIdleIndex(4);
        yield return new WaitUntil(() => _selfEnemy.EntityAnimator.GetCurrentAnimatorStateInfo(0).IsName("Enemy_Idle"));
        Camera.main.DOShakePosition(3.2f, 0.1f, 10, 90f, false, ShakeRandomnessMode.Harmonic);
        rageEff.Play();
        AudioController.PlaySound(rageSnd);
        var count = 0;
        var spriteIndex = 0;
        var sec = 0.6f;
        // Same timing as the beast loop, switching from sprite 4 to sprite 5 after nine steps.
        while (count < 14)
        {
            if (count <= 8)
            {
                spriteIndex = 4;
            }
            else
            {
                spriteIndex = 5;
            }

            _selfEnemy.SpriteController.SetIdleIndex(spriteIndex);
            _selfEnemy.SpriteController.IdleSprite();
            yield return new WaitForSeconds(sec);
            count++;
            sec *= 0.8f;
        }

        rageEff.Stop();
        rageDoneEff.Play();
        AudioController.PlaySound(rageDoneSnd);
        // Rage switches the hit effect, hit sound, idle sprite and attack sprite to index 2.
        _selfEnemy.SetHitEffect(2);
        _selfEnemy.SetHitSound(2);
        _selfEnemy.SpriteController.SetIdleIndex(2);
        _selfEnemy.attackSpriteIndex = 2;
        _selfEnemy.EnemyPatternSetup(_battleSystem.Player);
        yield return new WaitForSeconds(1f);
        _selfEnemy.enemyActionTime = false;
        _battleSystem.Player.enemyActionTime = false;
    }
}
