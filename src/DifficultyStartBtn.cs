/*
 * Start button for the difficulty panel. Hovering scales it up, fades its hover image, icon and
 * text to full opacity, and plays a particle effect; leaving reverses all three. A click calls the
 * difficulty panel manager's start routine, which saves the chosen level and loads the map.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DifficultyStartBtn : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] private Image btnHoverImg;
    [SerializeField] private ParticleSystem btnHoverEff;
    [SerializeField] private Image btnIconImg;
    [SerializeField] private Text btnTxt;

    private void OnEnable()
    {
        // Reset without tweens and with particles stopped, so reopening the panel starts from rest
        // even if it closed while hovered.
        transform.localScale = Vector2.one;
        
        SetAlpha(btnHoverImg, 0.5f);
        SetAlpha(btnIconImg, 0.5f);
        SetAlpha(btnTxt, 0.5f);
        
        btnHoverEff.Stop();
    }
    
    public void OnPointerClick(PointerEventData eventData)
    {
        TitleManager.Instance.difficultyPanelManager.OnClickStart();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        transform.DOScale(1.1f, 0.3f).SetEase(Ease.OutBack);
        
        btnHoverImg.DOFade(1f, 0.3f);
        btnIconImg.DOFade(1f, 0.3f);
        btnTxt.DOFade(1f, 0.3f);
        
        btnHoverEff.Play();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack);
        
        btnHoverImg.DOFade(0.5f, 0.3f);
        btnIconImg.DOFade(0.5f, 0.3f);
        btnTxt.DOFade(0.5f, 0.3f);
        
        // Stop halts emission but lets particles already emitted finish rather than clearing them.
        btnHoverEff.Stop();
    }

    public void SetAlpha(Component uiComponent, float alpha)
    {
        // 1. 이미지(아이콘용)인 경우
        if (uiComponent is Image image)
        {
            // Only alpha is replaced, keeping the editor colour; other component types are
            // ignored.
            Color currentColor = image.color; // 원래 이미지 색을 가져옴
            currentColor.a = alpha;           // 투명도만 변경
            image.color = currentColor;       // 다시 대입하여 적용
        }
        // 2. 텍스트인 경우
        else if (uiComponent is Text text)
        {
            Color currentColor = text.color; // 원래 텍스트 색을 가져옴
            currentColor.a = alpha;          // 투명도만 변경
            text.color = currentColor;         // 다시 대입하여 적용
        }
    }
}
