/*
 * Implements a focusable start button. Hovering only asks UIFocusManager for focus. OnFocusEnter
 * and OnFocusExit run the scale and fade tweens. A click runs whatever callback was last given to
 * SetClickAction.
 */
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CharacterStartBtn : MonoBehaviour, IFocusable, IPointerEnterHandler, IPointerClickHandler
{
    [Header("Default Focus")]
    [SerializeField] private bool isDefaultFocus;

    [Header("캐릭터 시작 버튼")]
    [SerializeField] private Image characterStartHoverImg;
    [SerializeField] private Image characterStartIconImg;
    [SerializeField] private Text characterStartTxt;
    private System.Action onClickAction;
    
    #region 인터페이스 구현
    public bool IsDefaultFocus => isDefaultFocus;
    
    private void Start()
    {
        
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // It checks if the cursor is currently hovering
        // over ANY UI element in the EventSystem.
        if (EventSystem.current.IsPointerOverGameObject())
        {
            // No tween plays here; hovering only requests focus, and the look changes through the
            // focus methods below.
            UIFocusManager.Instance.RequestFocus(this);
        }
    }

    // 클릭(Click) 이벤트를 처리하는 함수
    public void OnPointerClick(PointerEventData eventData)
    {
        OnClick();
    }

    public void SetClickAction(System.Action action)
    {
        // Replaces any earlier callback; until one is set, OnClick does nothing because of the
        // null-conditional invoke.
        onClickAction = action;
    }

    public void OnClick()
    {
        onClickAction?.Invoke();
    }

    public void OnFocusEnter()
    {
        // OutBack makes the 1.1 scale overshoot slightly before settling; OnFocusExit tweens back
        // to scale 1 and alpha 0.5 with the same 0.3 s timing.
        transform.DOScale(1.1f, 0.3f).SetEase(Ease.OutBack);

        characterStartHoverImg.DOFade(1f, 0.3f);
        characterStartIconImg.DOFade(1f, 0.3f);
        characterStartTxt.DOFade(1f, 0.3f);
    }

    public void OnFocusExit()
    {
        transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack);

        characterStartHoverImg.DOFade(0.5f, 0.3f);
        characterStartIconImg.DOFade(0.5f, 0.3f);
        characterStartTxt.DOFade(0.5f, 0.3f);
    }

    public RectTransform GetRectTransform()
    {
        // Looked up on every call rather than cached.
        return GetComponent<RectTransform>();
    }
    #endregion
}
