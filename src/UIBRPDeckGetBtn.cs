/*
 * Gives a button a hover highlight. On enable it resets to normal scale, hides the hover image and
 * sets the label to half alpha. When the pointer enters, it plays a tap sound and tweens the scale
 * to 1.1 and both alphas to full over 0.3 seconds. When the pointer leaves, the same tweens return
 * to scale 1, a hidden image and a half-alpha label.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIBRPDeckGetBtn : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] private Image btnHoverImg;
    [SerializeField] private Text btnTxt;        

    void OnEnable()
    {
        transform.localScale = Vector2.one;     
        SetAlpha(btnHoverImg, 0f);
        SetAlpha(btnTxt, 0.5f);
    }

    public void OnPointerClick(PointerEventData eventData)
    {              
        
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        AudioController.PlaySound(AudioController.Sounds.uiTap, 1f, 0f, 1f);
        this.transform.DOScale(1.1f, 0.3f).SetEase(Ease.OutBack);
        btnHoverImg.DOFade(1f, 0.3f);
        btnTxt.DOFade(1f, 0.3f);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        this.transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack);
        btnHoverImg.DOFade(0, 0.3f);
        btnTxt.DOFade(0.5f, 0.3f);
    }

    /// <summary>
    /// Changes only the alpha channel and keeps the RGB. It handles only Image and Text, so any
    /// other component passed in, such as a TextMeshProUGUI, is left untouched.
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
