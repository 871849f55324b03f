using UnityEngine;

/// <summary>
/// 덱 디버프를 관리하는 클래스
/// </summary>
public class DeckDebuffManager : MonoBehaviour
{
    [SerializeField] private UIScrollVisual scrollVisual;   // 스크롤 비쥬얼
    private Scroll parentScroll; // 상위 스크롤 스크립트

    public UIScrollVisual ScrollVisual { get { return scrollVisual; } }
    public Scroll ParentScroll { get { return parentScroll; } }

    /// <summary>
    /// 덱 디버프에서 상위 스크롤을 참조하는 함수
    /// </summary>
    /// <param name="scroll"></param>
    public void SetScroll(Scroll scroll)
    {
        // parentScroll stays null until SetScroll is called.
        parentScroll = scroll;
    }
}
