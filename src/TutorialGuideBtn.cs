/*
 * Gives a button hover feedback: entering plays a tap sound and tweens scale to 1.1 and alpha to
 * full, and leaving tweens back to scale 1 and alpha 0.5.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class TutorialGuideBtn : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] private CanvasGroup btnCG;

    /// <summary>
    /// Resets to the resting look, so a button disabled in the middle of a hover reappears
    /// unhighlighted.
    /// </summary>
    private void OnEnable()
    {
        transform.localScale = Vector2.one;
        btnCG.alpha = 0.5f;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        AudioController.PlaySound(AudioController.Sounds.uiTap);
        transform.DOScale(1.1f, 0.3f).SetEase(Ease.OutBack);
        btnCG.DOFade(1, 0.3f);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        transform.DOScale(1, 0.3f).SetEase(Ease.OutBack);
        btnCG.DOFade(0.5f, 0.3f);
    }
}
