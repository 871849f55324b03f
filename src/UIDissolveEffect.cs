using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Burns a UI element away by driving its dissolve material from 0 to 1.
/// </summary>
public class UIDissolveEffect : MonoBehaviour
{
    [SerializeField] private Material dissolveMat;
    [SerializeField] private string dissolveProperty = "_DissolveAmount";

    private Tween dissolveTween;

    /// <summary>
    /// A pooled element is shown whole again when it comes back.
    /// </summary>
    private void OnEnable()
    {
        dissolveTween?.Kill();
        dissolveMat.SetFloat(dissolveProperty, 0f);
    }

    public void PlayDissolve(float duration, Action onComplete)
    {
        dissolveTween?.Kill();
        float amount = 0f;
        dissolveTween = DOTween.To(() => amount, x =>
            {
                amount = x;
                dissolveMat.SetFloat(dissolveProperty, x);
            }, 1f, duration)
            .OnComplete(() => onComplete?.Invoke());
    }
}
