/*
 * Hover effect for a skip button. On enable it resets scale, position and alphas, and pointer
 * enter and exit tween it between a resting state and a slid, enlarged, highlighted state. The
 * resting values in OnEnable and OnPointerExit must match, since exit returns to the same anchored
 * X of 174.8.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIBattleSkipBtn : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    //UI 참조하기
    [SerializeField] private Image btnHoverImg;
    [SerializeField] private Image btnIconImg;
    [SerializeField] private Text btnTxt;
    [SerializeField] private Image btnArrowImg;

    private void OnEnable()
    {
        //보스 스킵 버튼 형태로 설정
        this.transform.localScale = Vector2.one;
        // Restores the resting position so a reactivated button starts out unhovered.
        this.GetComponent<RectTransform>().anchoredPosition = new Vector2(174.8f, -81f);
        SetAlpha(btnHoverImg, 0f);
        SetAlpha(btnArrowImg, 0.5f);
    }

    public void OnPointerClick(PointerEventData eventData)
    {

    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        this.transform.DOScale(1.1f, 0.3f).SetEase(Ease.OutBack);
        // Only X is tweened, so the Y of -81 set in OnEnable holds during hover.
        this.GetComponent<RectTransform>().DOAnchorPosX(13f, 0.3f).SetEase(Ease.OutBack);
        btnHoverImg.DOFade(1f, 0.3f);
        btnArrowImg.DOFade(1f, 0.3f);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        this.transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack);
        this.GetComponent<RectTransform>().DOAnchorPosX(174.8f, 0.3f).SetEase(Ease.OutBack);
        btnHoverImg.DOFade(0f, 0.3f);
        btnArrowImg.DOFade(0.5f, 0.3f);
    }

    //UI Alpha 설정 함수
    public void SetAlpha(Component uiComponent, float alpha)
    {
        // Components that are neither Image nor Text are left unchanged.
        if (uiComponent is Image img)
        {
            Color color = img.color;
            color.a = alpha;
            img.color = color;
        }

        else if (uiComponent is Text text)
        {
            Color color = text.color;
            color.a = alpha;
            text.color = color;
        }
    }
}
