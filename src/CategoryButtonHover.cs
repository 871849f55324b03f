using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CategoryButtonHover : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [Header("애니메이션 대상")]
    [SerializeField] private RectTransform buttonRect; // 움직일 오브젝트
    [SerializeField] private Text buttonText;       // 텍스트 (필요하다면)
    [SerializeField] private CanvasGroup btnCanvasGroup;
    
    [Header("애니메이션 설정")]
    [SerializeField] private float moveDistance; // 이동 거리
    private float duration = 0.2f;   // 걸리는 시간

    // 처음 위치 저장용
    private Vector2 _initialPosition;
    /// <summary>
    /// While selected, pointer exit is ignored so the button stays shifted and fully opaque.
    /// </summary>
    private bool _isSelected = false;
    private float deselectedAlpha = 0.5f;
    
    private void Awake()
    {
        if (buttonRect != null)
            _initialPosition = buttonRect.anchoredPosition;
    }
    
    // 마우스가 들어왔을 때
    public void OnPointerEnter(PointerEventData eventData)
    {
        // 오른쪽으로 이동
        buttonRect.DOAnchorPosX(_initialPosition.x + moveDistance, duration).SetEase(Ease.OutCubic).SetUpdate(true);
        
        if (btnCanvasGroup != null)
        {
            btnCanvasGroup.DOFade(1f, duration).SetUpdate(true);
        }
    }

    // 마우스가 나갔을 때
    public void OnPointerExit(PointerEventData eventData)
    {
        // 선택된 상태라면 유지
        if (_isSelected) return;

        // 원래 위치로 복귀
        buttonRect.DOAnchorPosX(_initialPosition.x, duration).SetEase(Ease.OutCubic).SetUpdate(true);
        
        if (btnCanvasGroup != null)
        {
            // Unselected buttons rest at half opacity.
            btnCanvasGroup.DOFade(deselectedAlpha, duration).SetUpdate(true);
        }
    }
    
    // 선택 상태 변경
    public void SetSelected(bool isSelected)
    {
        _isSelected = isSelected;

        // Reuses the hover handlers with a null event to play the open or closed animation.
        if (isSelected)
        {
            // 선택됨 -> 열린 상태
            OnPointerEnter(null); 
        }
        else
        {
            // 선택 해제됨 -> 닫힌 상태
            OnPointerExit(null);
        }
    }
}
