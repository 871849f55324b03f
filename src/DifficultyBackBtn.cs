/*
 * Back button for the difficulty panel: hovering scales it up and fades its image and text to full
 * opacity, leaving returns them to half, and a click asks the difficulty panel manager to go back,
 * which closes the top title panel.
 */
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DifficultyBackBtn : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] private Image btnHoverImg;
    [SerializeField] private Text btnTxt;

    private void OnEnable()
    {
        // Set instantly, without tweens, so each time the panel is shown the button starts at rest
        // even if it was hidden mid-hover.
        transform.localScale = Vector2.one;
        
        SetAlpha(btnHoverImg, 0.5f);
        SetAlpha(btnTxt, 0.5f);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        TitleManager.Instance.difficultyPanelManager.OnClickBack();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        transform.DOScale(1.1f, 0.3f).SetEase(Ease.OutBack);
        
        btnHoverImg.DOFade(1f, 0.3f);
        btnTxt.DOFade(1f, 0.3f);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack);
        
        btnHoverImg.DOFade(0.5f, 0.3f);
        btnTxt.DOFade(0.5f, 0.3f);
    }
    
    public void SetAlpha(Component uiComponent, float alpha)
    {
        // Only the alpha channel changes, keeping the colour set in the editor; components that
        // are neither Image nor Text are left untouched.
        if (uiComponent is Image image)
        {
            Color currentColor = image.color; // 원래 이미지 색을 가져옴
            currentColor.a = alpha;               // 투명도만 변경
            image.color = currentColor;     
        }
        else if (uiComponent is Text text)
        {
            Color currentColor = text.color; // 원래 텍스트 색을 가져옴
            currentColor.a = alpha;              // 투명도만 변경
            text.color = currentColor;
        }
    }
}
