/*
 * Plays a one-shot relic trigger effect: it swaps in the sprite and resets scale to 1 and alpha to
 * 0.9. It then grows the icon to 1.5x while fading it out over 1.5 seconds, and calls the callback
 * when the sequence ends.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class RelicEffectIcon : MonoBehaviour
{
    private float duration = 1.5f;
    private float activeSize = 1.5f;
    
    private CanvasGroup cg;
    private Image img;
    private RectTransform rect;
    
    private Tween tween;

    public void Play(Sprite icon, Action onComplete)
    {
        if (cg == null)
            cg = GetComponent<CanvasGroup>();
        
        if (img == null)
            img = GetComponent<Image>();
        
        if (rect == null)
            rect = GetComponent<RectTransform>();

        img.sprite = icon;
        rect.localScale = Vector3.one;
        cg.alpha = 0.9f;
        
        // Killing the previous sequence lets a replay restart cleanly; a sequence killed here or
        // in OnDisable does not fire its OnComplete callback.
        tween?.Kill();
        
        tween = DOTween.Sequence()
            .Append(rect.DOScale(activeSize, duration).SetEase(Ease.OutQuad))
            .Join(cg.DOFade(0, duration))
            .OnComplete(() =>
            {
                onComplete?.Invoke();
            });
    }

    private void OnDisable()
    {
        tween?.Kill();
    }
}
