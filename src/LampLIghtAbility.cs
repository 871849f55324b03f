/*
 * Drives a companion enemy that moves between a back slot (EnemyParent[3]) and a front slot
 * (EnemyParent[1]) and stores hope that lowers another enemy's fear. At setup it parks itself at
 * the back and leaves MainEnemies. SetPatternAbility then caches MainEnemies[0] and its
 * EclipsingTerrorAbility, which the hope and swap code read. Each ability trigger goes through
 * AbilityDivision: in front, the first trigger after a SetPatternAbility call spends hope and
 * later ones swap position, while at the back every trigger swaps. AddHope fills the stack, and
 * AddSwapPattern queues extra swaps on direct hits.
 */
using DG.Tweening;
using I2.Loc;
using Lean.Pool;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LampLIghtAbility : EnemyAbilityBase
{
    [SerializeField]
    private BuffIcon hopeIcon;
    [SerializeField]
    private BuffIcon positionSwapIcon;
    [SerializeField]
    private ParticleSystem hopeEff; 
    [SerializeField]
    private GameObject hopePlayerEff;
    [SerializeField]
    private AudioClip hopeSnd;

    [SerializeField]
    private SpriteRenderer hopeLightSpriteRenderer;
    [SerializeField]
    private ParticleSystem hopeFlameEff;
    [SerializeField]
    private ParticleSystem hopeFlameSpawnEff;
    [SerializeField]
    private AudioClip hopeFlameSnd;
    [SerializeField]
    private AudioClip hopeLightSnd;

    [SerializeField]
    private AudioClip swapSnd;
    [SerializeField]
    private AudioClip swapMoveSnd;

    private DescInfo hopeDescInfo;
    private DescInfo hopePassiveDescInfo;
    private DescInfo positionSwapDescInfo;
    private DescInfo positionSwapPassiveDescInfo;

    private UIEntityBuffItem hopePassiveBuffItem;
    private UIEntityBuffItem positionSwapPassiveBuffItem;
    private UIEntityBuffItem positionSwapItem;

    /// <summary>
    /// Set lazily on the first SetPatternAbility call. Cor_Hope, Hope and AddSwapPattern
    /// dereference eclipsingTerrorAbility, so they must not run before that call.
    /// </summary>
    private Enemy eclipsingTerror;
    private EclipsingTerrorAbility eclipsingTerrorAbility;

    /// <summary>
    /// Hope gathered through AddHope and spent in full by each hope release. hopeForSturn is the
    /// stack size needed for the stun check.
    /// </summary>
    private int hopeStack = 0;
    private int hopeForSturn = 5;

    private bool isFront = false;
    public bool IsFront => isFront;
    /// <summary>
    /// True until the front-slot hope step has been used. SetPatternAbility resets it.
    /// </summary>
    private bool isFirstAbility = true;

    public override void SetAbility()
    {
        // Starts in the back slot, and the zero-length tween snaps local x to 0 under the new
        // parent. Removing itself from MainEnemies keeps this enemy from being the MainEnemies[0]
        // that SetPatternAbility reads.
        _selfEnemy.transform.SetParent(_battleSystem.EnemyParent[3]);
        _selfEnemy.transform.DOLocalMoveX(0, 0f);
        _battleSystem.MainEnemies.Remove(_selfEnemy);
        _isAlwaysFirstAbility = true;
        _selfEnemy.OnAbilityHandler += AbilityDivision;

        // Descriptions must exist before the passive items are shown, since those items take the
        // passive DescInfos. The item fields are still null here, so the passive updates only
        // build text.
        UpdateDescriptionText();

        hopePassiveBuffItem = Singleton<EnemyActionManager>.instance.ShowAbilityItem(_selfEnemy.BuffParent, 0, hopePassiveDescInfo, hopeIcon, true);
        _selfEnemy.BuffAbilityList.Add(hopePassiveBuffItem);
        positionSwapPassiveBuffItem = Singleton<EnemyActionManager>.instance.ShowAbilityItem(_selfEnemy.BuffParent, 0, positionSwapPassiveDescInfo, positionSwapIcon);
        _selfEnemy.BuffAbilityList.Add(positionSwapPassiveBuffItem);

        // The hope light starts invisible and the flame off. AddHope turns them on with the first
        // stack.
        SpriteToAlpha(hopeLightSpriteRenderer, 0f);
        hopeFlameEff.Stop();
    }

    public override bool SetPatternAbility(bool hidePattern)
    {
        if(eclipsingTerror == null)
        {
            eclipsingTerror = _battleSystem.MainEnemies[0];
            eclipsingTerrorAbility = eclipsingTerror.AbilityBase as EclipsingTerrorAbility;
        }
        // Each turn in front, the first ability trigger is the hope release and any later trigger
        // is a position swap. At the back, every trigger is a position swap.
        isFirstAbility = true;

        // Two Ability patterns are queued, each matched by an icon. The first trigger releases
        // hope and the second swaps to the back.
        if (isFront == true)
        {
            Pattern patt1 = new Pattern();
            patt1.value = 0;
            patt1.patternName = EnemyPattern.Ability;
            _selfEnemy.AbilityPatternSetup(patt1);
            _selfEnemy.AbilityPatternSetup(patt1);
            _selfEnemy.ActionIconList.Add(Singleton<EnemyActionManager>.instance.ShowAbilityItem(_selfEnemy.PatternParent, 0, hopeDescInfo, hopeIcon));
            _selfEnemy.ActionIconList.Add(Singleton<EnemyActionManager>.instance.ShowAbilityItem(_selfEnemy.PatternParent, 0, positionSwapDescInfo, positionSwapIcon));
            UpdateDescriptionText();
            return true;
        }

        // At the back no patterns are queued here, so swaps come only from AddSwapPattern.
        return false;
    }

    private void AbilityDivision()
    {
        // With no hope stored, the hope step is used up without any action, so the next trigger
        // swaps.
        if (isFirstAbility == true && isFront == true)
        {
            if(hopeStack == 0)
            {
                isFirstAbility = false;
            }
            else
            {
                StartCoroutine(Cor_Hope());
            }
            return;
        }

        PositionSwap();
    }

    #region 기대
    IEnumerator Cor_Hope()
    {
        _selfEnemy.enemyActionTime = true;

        _selfEnemy.SpriteController.SetSkillIndex(0);
        _selfEnemy.EntityAnimator.SetBool(_selfEnemy.SkillAnimBool, true);
        _selfEnemy.SkillDelayCoroutine(4f);
        yield return new WaitForSeconds(1f);
        _selfEnemy.CameraShake();
        hopeLightSpriteRenderer.DOFade(0, 0.5f);
        hopeFlameEff.Stop();
        hopeEff.Play();
        PlayEffect(hopePlayerEff, _battleSystem.Player.EffectTrs, 2f);
        AudioController.PlaySound(hopeSnd);
        yield return new WaitForSeconds(2f);

        // Example: hopeStack 6 with fearStack 7 stuns the partner and leaves fear at 1. hopeStack
        // 3 with fearStack 2 does not stun, and fear clamps at 0.
        if (hopeStack >= hopeForSturn && eclipsingTerrorAbility.fearStack >= 5)
        {
            eclipsingTerrorAbility.FaintingForHope();
        }
        eclipsingTerrorAbility.fearStack -= hopeStack;
        if (eclipsingTerrorAbility.fearStack < 0)
        {
            eclipsingTerrorAbility.fearStack = 0;
        }
        eclipsingTerrorAbility.FearValueChanged();

        // All hope is consumed each time. Marking the first ability as used sends the next trigger
        // to PositionSwap.
        hopeStack = 0;
        isFirstAbility = false;

        UpdateHopePassive();
        yield return new WaitForSeconds(1f);

        _selfEnemy.enemyActionTime = false;
    }
    #endregion

    /// <summary>
    /// Same fear arithmetic as Cor_Hope but immediate, with only the skill animation and no light,
    /// effect, sound or wait.
    /// </summary>
    private void Hope()
    {
        if(hopeStack == 0)
        {
            isFirstAbility = false;
            return;
        }

        _selfEnemy.SpriteController.SetSkillIndex(0);
        _selfEnemy.EntityAnimator.SetBool(_selfEnemy.SkillAnimBool, true);
        _selfEnemy.SkillDelayCoroutine(0.5f);

        if(hopeStack >=hopeForSturn && eclipsingTerrorAbility.fearStack >= 5)
        {
            eclipsingTerrorAbility.FaintingForHope();
        }
        eclipsingTerrorAbility.fearStack -= hopeStack;
        if (eclipsingTerrorAbility.fearStack < 0)
        {
            eclipsingTerrorAbility.fearStack = 0;
        }
        eclipsingTerrorAbility.FearValueChanged();

        hopeStack = 0;
        isFirstAbility = false;

        UpdateHopePassive();
    }

    public void AddHope(int count)
    {
        // The light and flame start only when the stack rises from zero. Later additions just add
        // to the count and refresh the passive text.
        if(hopeStack == 0)
        {
            hopeFlameSpawnEff.Play();
            hopeLightSpriteRenderer.DOFade(0.5f, 0.5f);
            hopeFlameEff.Play();
            AudioController.PlaySound(hopeFlameSnd);
            AudioController.PlaySound(hopeLightSnd);
        }
        hopeStack += count;
        UpdateHopePassive();
    }

    #region 위치 교환
    /// <summary>
    /// Toggles between the back slot and the front slot. The move sound plays only when moving
    /// forward.
    /// </summary>
    private void PositionSwap()
    {
        _selfEnemy.enemyActionTime = true;

        if (isFront == true)
        {
            _selfEnemy.transform.SetParent(_battleSystem.EnemyParent[3]);
            isFront = false;
        }
        else
        {
            AudioController.PlaySound(swapMoveSnd);
            _selfEnemy.transform.SetParent(_battleSystem.EnemyParent[1]);
            isFront = true;
        }

        // SetParent keeps the world position by default, so local x is tweened to 0 over 0.5
        // seconds to slide into the new slot. enemyActionTime stays true until the tween
        // completes.
        _selfEnemy.transform.DOLocalMoveX(0, 0.5f).OnComplete(() =>
        {
            positionSwapItem = null;
            _battleSystem.isEnemyChangedPos = true;
            _selfEnemy.enemyActionTime = false;
        });
    }

    /// <summary>
    /// Only direct attacks queue a swap, and at the back the swap is refused when the partner's
    /// FearLevel is 3. At the back the queued trigger goes straight to PositionSwap in
    /// AbilityDivision.
    /// </summary>
    public void AddSwapPattern(Entity attacker)
    {
        if(attacker.isDirectAttack == false)
        {
            return;
        }

        if(isFront == false && eclipsingTerrorAbility.FearLevel == 3)
        {
            return;
        }

        AudioController.PlaySound(swapSnd);
        Pattern patt3 = new Pattern();
        patt3.value = 0;
        patt3.patternName = EnemyPattern.Ability;
        _selfEnemy.AbilityPatternSetup(patt3);
        positionSwapItem = Singleton<EnemyActionManager>.instance.ShowAbilityItem(_selfEnemy.PatternParent, 0, positionSwapDescInfo, positionSwapIcon);
        _selfEnemy.ActionIconList.Add(positionSwapItem);

        UpdatePositionSwap();
    }
    #endregion

    #region 서술문
    void UpdateHope()
    {
        string title = LocalizationManager.GetTranslation("PatternNameDesc/Keyword_Hope");
        string desc = LocalizationManager.GetTranslation("PatternInfoDesc/Action_Hope");

        desc = string.Format(desc, hopeForSturn, 1);

        hopeDescInfo = new DescInfo { Title = title, Description = desc, Type = eAbilityType.Hope };
        _descInfo = hopeDescInfo;

        _Icon = hopeIcon;
    }

    void UpdateHopePassive()
    {
        string title = LocalizationManager.GetTranslation("PatternNameDesc/Keyword_Hope");
        string desc = LocalizationManager.GetTranslation("PatternInfoDesc/Action_HopePassive");

        desc = string.Format(desc, 1, 10);

        hopePassiveDescInfo = new DescInfo { Title = title, Description = desc, Type = eAbilityType.Hope };

        if (hopePassiveBuffItem != null)
        {
            // The passive item is found by hopeIcon, and its value text is set to the current
            // hopeStack. The on-screen count therefore follows every AddHope and every spend.
            int index = _selfEnemy.BuffAbilityList.FindIndex(x => x.BuffIcon == hopeIcon);
            _selfEnemy.BuffAbilityList[index].SetDescInfo(hopePassiveDescInfo);
            _selfEnemy.BuffAbilityList[index].SetBuffValueText(hopeStack);
            hopePassiveBuffItem = _selfEnemy.BuffAbilityList[index];
        }
    }

    void UpdatePositionSwap()
    {
        string title = LocalizationManager.GetTranslation("PatternNameDesc/Keyword_PositionSwap");
        string desc;

        // The text describes the move that would happen, naming the back swap when in front and
        // the front swap when at the back. It fills the secondary description and icon slots.
        if (isFront == true)
        {
            desc = LocalizationManager.GetTranslation("PatternInfoDesc/Action_PositionSwapBack");
        }
        else
        {
            desc = LocalizationManager.GetTranslation("PatternInfoDesc/Action_PositionSwapFront");
        }

        positionSwapDescInfo = new DescInfo { Title = title, Description = desc, Type = eAbilityType.PositionSwap };
        _descInfoSec = positionSwapDescInfo;

        _IconSec = positionSwapIcon;
    }

    void UpdatePositionSwapPassive()
    {
        string title = LocalizationManager.GetTranslation("PatternNameDesc/Keyword_PositionSwap");
        string desc = LocalizationManager.GetTranslation("PatternInfoDesc/Action_PositionSwapPassive");

        positionSwapPassiveDescInfo = new DescInfo { Title = title, Description = desc, Type = eAbilityType.PositionSwap };

        if (positionSwapPassiveBuffItem != null)
        {
            int index = _selfEnemy.BuffAbilityList.FindIndex(x => x.BuffIcon == positionSwapIcon);
            _selfEnemy.BuffAbilityList[index].SetDescInfo(positionSwapPassiveDescInfo);
            positionSwapPassiveBuffItem = _selfEnemy.BuffAbilityList[index];
        }
    }
    #endregion

    protected override void UpdateDescriptionText()
    {
        UpdateHope();
        UpdateHopePassive();
        UpdatePositionSwap();
        UpdatePositionSwapPassive();
    }

    /// <summary>
    /// Color is a struct, so a copy is edited and assigned back. A null renderer is ignored.
    /// </summary>
    public void SpriteToAlpha(SpriteRenderer sprite, float alpha)
    {
        if (sprite == null)
        {
            return;
        }

        Color color = sprite.color;
        color.a = alpha;
        sprite.color = color;
    }
}
