/*
 * Runs a boss whose turns count up from zero. Turn 0 reveals a main head, each later turn n
 * activates head n-1 in the head list, and the turn equal to the last pattern index makes every
 * head attack the player. After that attack the code waits for the player to carry the Disarray
 * debuff, then re-spawns all heads and resets the turn counter so the cycle starts again. isOnGlow
 * covers the span from the main head reveal to the final attack, and the fade handler uses it to
 * hide and restore the main glow.
 */
using System.Collections;
using System.Collections.Generic;
using Lean.Pool;
using UnityEngine;

public class NineHeadedGiantTyrantAbility : EnemyAbilityBase
{
    /// <summary>
    /// Starts at -1 so the first SelectPatternIndex call returns 0. Cor_SpawnHead sets it back to
    /// -1 to restart the cycle.
    /// </summary>
    int _turn = -1;

    [SerializeField] List<GiantTyrantHead> _headList;
    [SerializeField] ParticleSystem _mainHeadSpawnEff;
    [SerializeField] ParticleSystem _mainHeadGlowEff;
    [SerializeField] ParticleSystem _mainExplosionEff;
    [SerializeField] ParticleSystem _allHeadSpawnEff;

    [SerializeField] AudioClip _mainHeadSpawnSnd;
    [SerializeField] AudioClip _mainHeadSpawn2Snd;
    [SerializeField] AudioClip _mainExplosionSnd;
    [SerializeField] AudioClip _allHeadSpawnSnd;

    bool isOnGlow = false;
    /// <summary>
    /// Set once the final head attack has run. The death handler grants the second achievement only
    /// while this is still false.
    /// </summary>
    bool useLastPattern = false;

    public override void SetAbility()
    {
        _isSelectPattern = true;

        _selfEnemy.OnPatternHandler += OnStartPattern;
        _selfEnemy.OnFadeHandler += OnHeadFade;
        _selfEnemy.OnDeadHandler += () =>
        {
            SteamAchievements.Unlock(eAchievement.BossBattle_NineHeads_2);
            if (!useLastPattern)
            {
                SteamAchievements.Unlock(eAchievement.BossAbilities_NineHeads_2);
            }
        };

        for (int i = 0; i < _headList.Count; i++)
        {
            _headList[i].InitHead(i);
        }
    }

    public override int SelectPatternIndex()
    {
        _turn++;
        return _turn;
    }

    private void OnStartPattern()
    {
        // For example, with five patterns the final attack runs on turn 4, and turns 0 to 3 take
        // the glow path instead.
        if (_turn == _selfEnemy.EnemyPatternList.Count - 1)
        {
            _selfEnemy.enemyActionTime = true;
            _mainHeadGlowEff.Stop();

            foreach (var item in _headList)
            {
                item.OnAttackTarget(_battleSystem.Player.EffectTrs);
            }

            StartCoroutine(Cor_HeadAttackDelay());

            useLastPattern = true;
        }
        else
        {
            StartCoroutine(Cor_HeadGlowActive());
        }
    }

    /// <summary>
    ///  패턴 함수직후(헤드본생성) 타겟대상에 대해 헤드본발동시키기
    /// </summary>
    private IEnumerator Cor_HeadGlowActive()
    {
        // 패턴 종료 대기
        yield return new WaitUntil(() => _selfEnemy.isPatternEnd);

        // 패턴 종료후 적행동중 표시
        _selfEnemy.enemyActionTime = true;
        yield return new WaitForSeconds(0.5f);

        // Turn 0 shows the main head and clears the action flag straight away. Turn n ≥ 1
        // activates head n-1 and keeps enemyActionTime set until that head reports IsOnGlow, so
        // the head list needs one entry for each turn between the first and the last.
        if (_turn == 0)
        {
            //메인헤드 등장연출
            _selfEnemy.SpriteController.SetIdleIndex(1);
            _mainHeadSpawnEff.Play();
            _mainHeadGlowEff.Play();

            AudioController.PlaySound(_mainHeadSpawnSnd);
            AudioController.PlaySound(_mainHeadSpawn2Snd);

            isOnGlow = true;

            _selfEnemy.enemyActionTime = false;
        }
        else
        {
            //각 헤드 등장연출
            _headList[_turn - 1].OnActiveGlow();

            //각 헤드 등장연출끝까지 대기
            yield return new WaitUntil(() => _headList[_turn - 1].IsOnGlow);

            _selfEnemy.enemyActionTime = false;
        }
    }

    private IEnumerator Cor_HeadAttackDelay()
    {
        // Clearing isOnGlow first stops OnHeadFade from restarting the main glow that
        // OnStartPattern has just stopped.
        isOnGlow = false;

        yield return new WaitForSeconds(0.25f);

        _selfEnemy.enemyActionTime = false;

        //메인헤드 발동연출
        _mainExplosionEff.gameObject.transform.position = _battleSystem.Player.EffectTrs.position;
        _mainExplosionEff.Play();

        AudioController.PlaySound(_mainExplosionSnd);

        yield return null;

        StartCoroutine(Cor_SpawnHead());
    }

    private IEnumerator Cor_SpawnHead()
    {
        //플레이어 혼란 디버프상태일때까지 대기
        yield return new WaitUntil(() => _battleSystem.Player.StatusMgr.HasDebuffType(eDebuffType.Disarray));

        _selfEnemy.enemyActionTime = true;
        yield return new WaitForSeconds(1);

        //삼두미 변신연출
        _selfEnemy.SpriteController.SetIdleIndex(2);
        _selfEnemy.SpriteController.IdleSprite();

        //소환연출
        _turn = -1;
        _allHeadSpawnEff.Play();

        AudioController.PlaySound(_allHeadSpawnSnd);

        foreach (var item in _headList)
        {
            item.HeadActive();
        }

        yield return new WaitForSeconds(0.5f);
        _selfEnemy.enemyActionTime = false;

        //아이들모션 복귀
        _selfEnemy.SpriteController.SetIdleIndex(0);
        _selfEnemy.SpriteController.IdleSprite();
    }

    #region Head Behavior
    public void OnHeadFade(bool onFade)
    {
        foreach (var item in _headList)
        {
            item.Fade(onFade);
        }

        // The main glow is only toggled between the main head reveal and the final attack.
        if (!isOnGlow)
            return;

        if (onFade)
            _mainHeadGlowEff.Stop();
        else
            _mainHeadGlowEff.Play();
    }
    #endregion
}
