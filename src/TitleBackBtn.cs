/*
 * Back button for title-screen panels: a click closes the topmost panel through TitleManager, and
 * hovering scales and brightens it with DOTween.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TitleBackBtn : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    private Image btnImg;
    void Start()
    {
        btnImg = GetComponent<Image>();
    }

    private void OnEnable()
    {
        // On the first enable, Start has not cached the image yet, so the reset to scale 1 and
        // alpha 0.5 applies only on later enables.
        if (btnImg)
        {
            transform.localScale = Vector2.one;
            TitleManager.Instance.ImgToAlpha(btnImg, 0.5f);
        }

    }

    public void OnPointerClick(PointerEventData eventData)
    {
        TitleManager.Instance.CloseTopPanel();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        transform.DOScale(1.1f, 0.3f)
            .SetEase(Ease.OutBounce);

        btnImg.DOFade(1f, 0.3f);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        transform.DOScale(1f, 0.3f)
            .SetEase(Ease.OutBounce);

        btnImg.DOFade(0.5f, 0.3f);
    }
}
