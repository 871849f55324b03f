/*
 * Potion weapon that lets the player pick one of several potion types before a shot. ResetWeapon
 * shows the choices on a canvas and cycles a highlight through them. StartAiming locks in the
 * highlighted one, loads its effect sets and hides the rest. Releasing the shot hides the canvas,
 * cancelling re-rolls the choice, and TurnOffWeapon stops the cycling.
 */
using Sirenix.Utilities;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PotionWeaponBehavior : BaseWeaponBehavior
{
    [SerializeField] private Canvas canvas;
    [SerializeField] private SpriteRenderer[] spriteRenderers;

    private bool selected = false;
    private Coroutine ShowPotionIconCoroutine;

    private void Awake()
    {
        canvas.worldCamera = Camera.main;
        canvas.gameObject.SetActive(false);
    }

    public override void ResetWeapon()
    {
        // The renderer order must match ePotionType, since select is also the index
        // PotionEffectSet casts to that enum.
        select = Random.Range(0, spriteRenderers.Length);
        selected = false;

        spriteRenderers.ForEach(sr =>
        {
            Inactive(sr);
            sr.gameObject.SetActive(true);
        });

        canvas.gameObject.SetActive(true);
        ShowPotionIconCoroutine = StartCoroutine(ShowPotionIcon());
    }

    public override void StartAiming()
    {
        selected = true;
        Select();
    }

    IEnumerator ShowPotionIcon()
    {
        int maxIndex = spriteRenderers.Length - 1;
        while (!selected)
        {
            // The first pass runs at once, so the randomly chosen start is dimmed and the next
            // icon is highlighted.
            Inactive(spriteRenderers[select]);

            // Wraps to the start after the last icon, e.g. with 3 icons select 2 becomes 0.
            select = (select >= maxIndex) ? 0 : select + 1;

            Active(spriteRenderers[select]);
            yield return new WaitForSeconds(0.7f);
        }
    }

    void Select()
    {
        SetDefaultEffectSet(select);
        // StartAiming must follow ResetWeapon, because this stops the coroutine stored there.
        StopCoroutine(ShowPotionIconCoroutine);
        spriteRenderers.ForEach(sr =>
        {
            if (sr != spriteRenderers[select])
                sr.gameObject.SetActive(false);
        });
    }

    public override void ReleaseAiming(float angleZ, float power)
    {
        base.ReleaseAiming(angleZ, power);
        canvas.gameObject.SetActive(false);
    }

    public override void CancelAiming()
    {
        base.CancelAiming();
        ResetWeapon();
    }

    public override void TurnOffWeapon()
    {
        StopCoroutine(ShowPotionIconCoroutine);
        canvas.gameObject.SetActive(false);
    }

    void Active(SpriteRenderer sr)
    {
        sr.color = Color.white;
        // The higher sorting order draws the highlighted icon above the dimmed ones.
        sr.sortingOrder = 3;
    }

    void Inactive(SpriteRenderer sr)
    {
        sr.color = Color.gray;
        sr.sortingOrder = 2;
    }
}
