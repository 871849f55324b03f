/*
 * Gives a button a hover effect: enabling resets it to scale 1 with hover images hidden and text
 * at half alpha, pointer enter tweens it to 1.1 scale with everything fully opaque, and pointer
 * exit tweens back to the enabled state, each over 0.3 s.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TRPGetBtn : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField]
    private Image[] btnHoverImg;
    [SerializeField]
    private Text btnTxt;

    private void OnEnable()
    {
        transform.localScale = Vector2.one;
        for (int count = 0; count < btnHoverImg.Length; count++)
        {
            SetAlpha(btnHoverImg[count], 0);
        }
        SetAlpha(btnTxt, 0.5f);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // OutBack overshoots slightly before settling, so the button briefly grows past 1.1.
        transform.DOScale(1.1f, 0.3f).SetEase(Ease.OutBack);
        for (int count = 0; count < btnHoverImg.Length; count++)
        {
            btnHoverImg[count].DOFade(1, 0.3f);
        }
        btnTxt.DOFade(1, 0.3f);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        transform.DOScale(1, 0.3f).SetEase(Ease.OutBack);
        for (int count = 0; count < btnHoverImg.Length; count++)
        {
            btnHoverImg[count].DOFade(0, 0.3f);
        }
        btnTxt.DOFade(0.5f, 0.3f);
    }

    /// <summary>
    /// Changes only the alpha of an Image or Text, keeping RGB; any other component type is left as
    /// is. Color is a struct, so it is copied, edited and written back.
    /// </summary>
    public void SetAlpha(Component uiComponent, float alpha)
    {
        if (uiComponent is Image image)
        {
            var color = image.color;
            color.a = alpha;
            image.color = color;
        }
        else if (uiComponent is Text text)
        {
            var color = text.color;
            color.a = alpha;
            text.color = color;
        }
    }
}
