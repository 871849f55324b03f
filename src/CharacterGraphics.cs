/*
 * Drives a character's Animator and sprites. An integer BowState goes from idle (0) through values
 * 1 and 2 while aiming, depending on power, to shoot (3). Triggers play one-off attack, block,
 * death and success animations. Sprites for named motions come from the sprite library beside the
 * Animator. Awake caches the renderer, library and resolver from the Animator's GameObject and
 * starts in idle, and ShowGraphics shows or hides the sprite and its shadow, optionally with a
 * fade.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.U2D.Animation;

public class CharacterGraphics : MonoBehaviour
{
    [SerializeField] private Animator animator;

    [SerializeField] private SpriteRenderer shadow;

    protected Player characterBehaviour;

    /// <summary>
    /// These names must match the Animator Controller's parameters, since SetInteger and SetTrigger
    /// look them up by string.
    /// </summary>
    private readonly string bowStateParam = "BowState";
    private readonly string autoAttackTrigger = "AutoAttack";
    private readonly string counterAttackTrigger = "CounterAttack";
    private readonly string blockTrigger = "Block";
    private readonly string deadTrigger = "Dead";
    private readonly string successTrigger = "Success";

    private float aimThreshold;

    private float powerThreshold;

    private SpriteRenderer spriteRenderer;
    private SpriteLibrary spriteLibrary;
    private SpriteResolver spriteResolver;

    public Animator Animator => animator;
    #region LifeCycle
    private void Awake()
    {
        spriteRenderer = animator.GetComponent<SpriteRenderer>();
        spriteLibrary = animator.GetComponent<SpriteLibrary>();
        spriteResolver = animator.GetComponent<SpriteResolver>();

        OnIdle();
    }
    #endregion

    public void Initialise(Player characterBehaviour)
    {
        this.characterBehaviour = characterBehaviour;
    }

    public void SetSprite(string motionName)
    {
        spriteResolver.SetCategoryAndLabel("Motion", motionName);
    }

    /// <summary>
    /// Fetches the library again if Awake has not run yet. It reads the sprite from the asset
    /// directly rather than through the resolver, so the displayed sprite does not change.
    /// </summary>
    public Sprite GetSprite(string motionName)
    {
        if(spriteLibrary == null)
        {
            spriteLibrary = animator.GetComponent<SpriteLibrary>();
        }
        return spriteLibrary.spriteLibraryAsset.GetSprite("Motion", motionName);
    }

    /// <summary>
    /// With a fade, colors first jump to the opposite state so the tween always runs its full
    /// range; when shown, the shadow goes to black rather than white.
    /// </summary>
    public void ShowGraphics(bool on, float fadeTime = 0)
    {
        if (fadeTime > 0f)
        {
            spriteRenderer.color = on ? Color.clear : Color.white;
            shadow.color = on ? Color.clear : Color.black;
            spriteRenderer.DOColor(on ? Color.white : Color.clear, fadeTime);
            shadow.DOColor(on ? Color.black : Color.clear, fadeTime);
        }
        else
        {
            spriteRenderer.color = on ? Color.white : Color.clear;
            shadow.color = on ? Color.black : Color.clear;
        }
    }

    public void SetupAiming(float aimThreshold, float powerThreshold)
    {
        this.aimThreshold = aimThreshold;
        this.powerThreshold = powerThreshold;
    }

    public void OnStartAiming()
    {
        if (animator != null)
        {
            animator.SetInteger(bowStateParam, 1);
        }
    }

    /// <summary>
    /// Gives 2 only when power is at or above both thresholds, otherwise 1: with thresholds 0.3 and
    /// 0.7, power 0.5 gives 1 and 0.8 gives 2.
    /// </summary>
    public void OnUpdateAiming(float power)
    {
        if (animator == null)
        {
            return;
        }

        if (power < this.aimThreshold)
        {
            animator.SetInteger(bowStateParam, 1);
        }
        else if (power < this.powerThreshold)
        {
            animator.SetInteger(bowStateParam, 1);
        }
        else
        {
            animator.SetInteger(bowStateParam, 2);
        }
    }

    public void OnRelease()
    {
        if (animator != null)
        {
            animator.SetInteger(bowStateParam, 3); // BowShoot 상태로 변경
            // StartCoroutine needs this component active; each release starts its own half-second
            // timer back to 0.
            StartCoroutine(ResetToIdleAfterDelay(0.5f));
        }
    }

    private IEnumerator ResetToIdleAfterDelay(float delay)
    {
        yield return new WaitForSeconds(delay);
        if (animator != null)
        {
            animator.SetInteger(bowStateParam, 0); // BowIdle 상태로 변경
        }
    }

    public void OnIdle()
    {
        if (animator != null)
        {
            animator.SetInteger(bowStateParam, 0);
        }
    }

    public void OnAutoAttack()
    {
        animator.SetTrigger(autoAttackTrigger);
    }

    public void OnCounterAttack()
    {
        animator.SetTrigger(counterAttackTrigger);
    }

    public void OnBlock()
    {
        animator.SetTrigger(blockTrigger);
    }

    public void OnDeath()
    {
        animator.SetTrigger(deadTrigger);
    }

    public void OnSuccess()
    {
        animator.SetTrigger(successTrigger);
    }
}
