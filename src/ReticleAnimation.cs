/*
 * Drives the reticle's sprites from the Reticle events it subscribes to in Start. A drag start
 * clears every sprite and fades in the cancel guide. Each power update shows the cancel state at
 * or below the shoot threshold, and above it scales, rotates and brightens the head and dots by
 * power. Release hides the guide. isStartDrag and prePower track whether power has dropped since
 * the drag began.
 */
using DG.Tweening;
using Sirenix.Utilities;
using UnityEngine;

public class ReticleAnimation : MonoBehaviour
{
    [SerializeField] private SpriteRenderer head;
    [SerializeField] private SpriteRenderer cancel; // 원, 알파가 바뀌는남자

    [SerializeField] private SpriteRenderer halfCircle; // +모양

    [Header("Cancel Guide UI")]
    [SerializeField] private CanvasGroup cancelGuideUI;

    [SerializeField] private SpriteRenderer[] spriteRenderers; // 동그라미
    Reticle reticle;
    float prePower = 0;

    bool isStartDrag = true;

    private void Start()
    {
        Init();
        reticle = GetComponent<Reticle>();
        reticle.onStartedReticle += StartDrag;
        reticle.onSelectedReticle += UpdateDrag;
        reticle.onDeselectedReticle += ReleaseDrag;
    }

    private void Init()
    {
        isStartDrag = true;
        prePower = 0;
        cancelGuideUI.alpha = 0;
        cancel.color = Color.clear;
        head.color = Color.clear;
        spriteRenderers.ForEach(point => point.color = Color.clear);
    }

    private void StartDrag(float aimThreshold, float powerThreshold)
    {
        Init();
        cancelGuideUI.DOFade(1, 0.3f);
    }

    private void UpdateDrag(float power)
    {
        // At or below ShootThreshold the reticle shows the cancel state, and above it power drives
        // the aim visuals.
        if (power <= reticle.ShootThreshold)
        {
            CanCancel();
        }
        else
        {
            Aiming(power);
        }
    }

    private void ReleaseDrag(float angleZ, float power)
    {
        cancelGuideUI.alpha = 0;
    }

    private void CanCancel()
    {
        // Until power has first fallen, a low power shows nothing, so the red cancel mark only
        // appears after the drag has been pulled back from a higher power.
        if (isStartDrag)
        {
            return;
        }
        cancel.color = Color.red;
        head.color = Color.clear;
        spriteRenderers.ForEach(point => point.color = Color.clear);
        cancelGuideUI.alpha = 0;
    }

    private void Aiming(float power)
    {
        // isStartDrag clears the first time power falls below the previous update's value while
        // above the threshold.
        if (isStartDrag && prePower > power)
        {
            isStartDrag = false;
        }

        if (!isStartDrag)
        {
            // The guide is faded back in here when the cancel state had hidden it.
            if (cancelGuideUI.alpha == 0)
                cancelGuideUI.DOFade(1, 0.3f);
            float alphaValue = Mathf.Lerp(0f, 1f, power);
            cancel.color = Color.Lerp(Color.red, Color.clear, alphaValue);
        }

        // Mathf.Lerp clamps t to 0..1. Power 0.5 gives head scale 0.75, head rotation 90, half
        // circle 270 and white alpha 0.7, while the cancel mark fades from red to clear as power
        // rises.
        head.transform.localScale = Vector3.one * Mathf.Lerp(0.5f, 1f, power);
        head.transform.rotation = Quaternion.Euler(0, 0, Mathf.Lerp(0f, 180f, power));

        halfCircle.transform.localRotation = Quaternion.Euler(0, 0, Mathf.Lerp(180, 360f, power));

        var alphaWhiteValue = Mathf.Lerp(0.4f, 1f, power);
        var alphaWhite = Color.Lerp(Color.clear, Color.white, alphaWhiteValue);

        head.color = alphaWhite;
        spriteRenderers.ForEach(point => point.color = alphaWhite);
        prePower = power;
    }
}
