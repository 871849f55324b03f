/*
 * Animates a skip button. On enable it resets the scale, places the icon at x -38 and sets the
 * icon and label to half alpha. Hovering tweens the scale to 1.1 and both alphas to full over 0.3
 * seconds, and leaving returns them to 1 and 0.5.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIBRPDeckSkipBtn : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] private Image btnImg;
    [SerializeField] private Text btnTxt;

    void OnEnable()
    {
        transform.localScale = Vector2.one;
        btnImg.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(-38f, 0);

        SetAlpha(btnImg, 0.5f);
        SetAlpha(btnTxt, 0.5f);
    }

    public void OnPointerClick(PointerEventData eventData)
    {        
        // Two yoyo loops nudge the icon out and back: from -38 to -30 in 0.1 s, then from -30 back
        // to -38, about 0.2 s in total.
        btnImg.transform.GetComponent<RectTransform>().DOAnchorPosX(-30f, 0.1f).SetLoops(2, LoopType.Yoyo);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        this.transform.DOScale(1.1f, 0.3f).SetEase(Ease.OutBack);
        btnImg.DOFade(1f, 0.3f);
        btnTxt.DOFade(1f, 0.3f);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        this.transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack);
        btnImg.DOFade(0.5f, 0.3f);
        btnTxt.DOFade(0.5f, 0.3f);
    }

    /// <summary>
    /// Changes only the alpha and keeps the RGB; components other than Image or Text are ignored.
    /// </summary>
    public void SetAlpha(Component uiComponent, float alpha)
    {
        if (uiComponent is Image image)
        {
            Color imgColor = image.color;
            imgColor.a = alpha;
            image.color = imgColor;
        }
        else if (uiComponent is Text text)
        {
            Color txtColor = text.color;
            txtColor.a = alpha;
            text.color = txtColor;
        }
    }
}
