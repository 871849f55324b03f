/*
 * Enlarges a target transform and raises a CanvasGroup's alpha with DOTween while the pointer is
 * over this object, then tweens both back on exit; either target may be left unassigned and is
 * then skipped.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class HoverEffectButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [Header("커질 대상")]
    [SerializeField] private Transform targetScale;

    [Header("알파 조절 대상")]
    [SerializeField] private CanvasGroup alphaTarget;

    [Header("설정값")]
    [SerializeField] private float hoverScale = 1.1f;
    [SerializeField] private float duration = 0.3f;
    [SerializeField] private float normalAlpha = 0.5f;
    [SerializeField] private float hoverAlpha = 1f;

    /// <summary>
    /// Runs when the component is added or reset in the editor, so the scale target defaults to
    /// this object's own transform.
    /// </summary>
    private void Reset()
    {
        targetScale = transform;
    }

    private void OnEnable()
    {
        // 오브젝트 꺼졌다 켜지면 초기화
        if (targetScale != null) targetScale.localScale = Vector3.one;
        if (alphaTarget != null) alphaTarget.alpha = normalAlpha;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (targetScale != null)
            targetScale.DOScale(hoverScale, duration).SetEase(Ease.OutBack);

        if (alphaTarget != null)
            alphaTarget.DOFade(hoverAlpha, duration);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (targetScale != null)
            targetScale.DOScale(1f, duration).SetEase(Ease.OutBack);

        if (alphaTarget != null)
            alphaTarget.DOFade(normalAlpha, duration);
    }
}
