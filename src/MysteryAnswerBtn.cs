/*
 * Drives the hover look of an answer button. Enabling resets it to full scale, a black hover image
 * and half-transparent text. Pointer enter tweens it to 1.1 scale, the hover colour and opaque
 * text, and pointer exit tweens all three back, each over 0.3 seconds. Clicks are received but do
 * nothing here.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MysteryAnswerBtn : MonoBehaviour,IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    public Image btnHoverImg;
    public CanvasGroup btnCG;
    
    [SerializeField] private Color btnHoverColor;
    public TextMeshProUGUI btnTxt;
    
    private void OnEnable()
    {
        // Resets to the resting state on each enable, so a button disabled while hovered comes
        // back unlit and at normal size.
        transform.localScale = Vector2.one;
        btnHoverImg.color = Color.black;
        SetAlpha(btnTxt,0.5f);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
    }
    
    public void OnPointerEnter(PointerEventData eventData)
    {
        // OutBack overshoots slightly past the target before settling, which gives a small pop.
        transform.DOScale(1.1f, 0.3f).SetEase(Ease.OutBack);
        btnHoverImg.DOColor(btnHoverColor, 0.3f);
        btnTxt.DOFade(1, 0.3f);
    }
    
    public void OnPointerExit(PointerEventData eventData)
    {
        transform.DOScale(1, 0.3f).SetEase(Ease.OutBack);
        btnHoverImg.DOColor(Color.black, 0.3f);
        btnTxt.DOFade(0.5f, 0.3f);
    }
    
    /// <summary>
    /// Replaces only the alpha of an Image, legacy Text or TextMeshProUGUI and keeps its RGB; any
    /// other component matches no case and is left unchanged.
    /// </summary>
    public void SetAlpha(Component uiComponent, float alpha)
    {
        switch (uiComponent)
        {
            case Image image:
                Color imgColor = image.color;
                imgColor.a = alpha;
                image.color = imgColor;
                break;

            case Text text:
                Color txtColor = text.color;
                txtColor.a = alpha;
                text.color = txtColor;
                break;

            case TextMeshProUGUI tmpText:
                Color tmpColor = tmpText.color;
                tmpColor.a = alpha;
                tmpText.color = tmpColor;
                break;
        }
    }
}
