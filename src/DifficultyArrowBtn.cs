using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// 화살표 버튼 방향
public enum ArrowType
{
    Prev, // 왼쪽
    Next // 오른쪽
}

public class DifficultyArrowBtn : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] private ArrowType arrowType;
    [SerializeField] private Color arrowHoverColor;
    
    [SerializeField] private Image arrowImg;
    [SerializeField] private RectTransform visualRT;

    private float direction;

    /// <summary>
    /// Prev mirrors the whole object with a local X scale of -1, so one arrow graphic serves both
    /// directions.
    /// </summary>
    private void OnEnable()
    {
        direction = (arrowType == ArrowType.Next) ? 1f : -1f;
        transform.localScale = new Vector2(direction, 1f);
        arrowImg.color = Color.white;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        switch (arrowType)
        {
            case ArrowType.Prev:
                TitleManager.Instance.difficultyPanelManager.TriggerPrevDepth();
                break;
            case ArrowType.Next:
                TitleManager.Instance.difficultyPanelManager.TriggerNextDepth();
                break;
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        arrowImg.DOColor(arrowHoverColor, 0.3f);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        arrowImg.DOColor(Color.white, 0.3f);
    }

    /// <summary>
    /// Slides the visual 15 units outward and back over two 0.1 second yoyo loops. Anchored
    /// position is used because the parent's negative X scale would otherwise flip the push
    /// direction.
    /// </summary>
    public void PlaySlideBounceEffect()
    {
        if (visualRT == null) return;

        // 이펙트 수치
        float slideDistance = 15f;
        
        // 진행 방향 계산
        direction = arrowType == ArrowType.Next ? 1f : -1f;

        // X축 앵커 위치(anchoredPosition)를 좌우로 15픽셀(slideDistance) 민다. (스케일이 바뀌어도 절대 변하지 않음)
        Vector2 slideAmount = new Vector2(slideDistance * direction, 0f);

        // 기존 트윈 정지
        visualRT.DOKill();

        // DOAnchorPos를 사용하여 로컬 크기에 영향을 받지 않는 픽셀 단위의 텐션 반동 연출
        visualRT.DOAnchorPos(visualRT.anchoredPosition + slideAmount, 0.1f)
                .SetLoops(2, LoopType.Yoyo); // 밀려나갔다가 돌아오는 텐션 연산
    }
}
