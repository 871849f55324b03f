/*
 * Plays a short appear-and-fade animation for one relic icon, then hands the icon back to
 * RelicIconPool. Initialize resets scale and alpha because a reused icon still has the values the
 * last animation left: scale 2 and alpha 0. It then starts one DOTween sequence. Deactivate kills
 * that sequence so its completion step does not run.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

public class RelicIconView : MonoBehaviour
{
    [SerializeField] private SpriteRenderer spriteRenderer;

    private float addPosY = 1.5f, moveDuration = 0.4f;
    private float scaleY = 2, scaleDuration = 0.6f;
    private float fadeDuration = 0.6f;
    private Tween currentTween;

    /// <summary>
    /// 유물 아이콘 초기화 메서드
    /// </summary>
    public void Initialize(Sprite sprite, Vector3 position, Action onComplete)
    {
        spriteRenderer.sprite = sprite;
        transform.position = position;
        transform.localScale = Vector3.one;

        var tempColor = spriteRenderer.color;
        tempColor.a = 1;
        spriteRenderer.color = tempColor;

        gameObject.SetActive(true);
        PlayAppearEffect(onComplete);
    }

    private void PlayAppearEffect(Action onComplete = null)
    {
        // Kills any sequence still running so its OnComplete cannot return this icon to the pool
        // in the middle of the new animation.
        currentTween?.Kill();

        // 나타났다가 없어지는 효과
        Sequence fadeSequence = DOTween.Sequence();

        // 크기 변화 트윈
        fadeSequence.Append(
            transform.DOScale(Vector3.one * scaleY, scaleDuration)
            .SetEase(Ease.OutBack));

       // Y축 이동 트윈
        fadeSequence.Join(
            transform.DOMoveY(transform.position.y + addPosY, moveDuration)
            .SetEase(Ease.OutSine));


        // 완전히 사라지는 효과
        fadeSequence.Join(
            DOTween.ToAlpha(() => spriteRenderer.color,
                           x => spriteRenderer.color = x,
                           0, fadeDuration)
            .SetEase(Ease.OutQuad));
        // The three tweens are joined, so they all start at once. The sequence ends after the
        // longest one, 0.6 seconds, and the 0.4 second rise finishes early.
        fadeSequence.OnComplete(() =>
        {
            onComplete?.Invoke(); // 완료 콜백 호출
            RelicIconPool.Instance.ReturnIcon(this);
        });

        currentTween = fadeSequence;
    }

    
    public void Deactivate()
    {
        currentTween?.Kill();
        gameObject.SetActive(false);
    }
}
