/*
 * Shapes this object's BoxCollider2D into a one-unit-thick wall on the chosen side of a zone. The
 * wall is sized from the zone collider or from the main camera's orthographic view. Start fetches
 * the camera and collider, then SetColliderPosition sets the size and offset once.
 */
using UnityEngine;

/// <summary>
/// 이 스크립트는 각 벽을 화면 가장자리에 배치할 때 사용하게 된다.
/// </summary>
public class BoxCollider2DPositionOnScreenEdge : MonoBehaviour
{
    [SerializeField] private BoxCollider2D zone;
    public enum WallSide { Left, Right, Top, Bottom }

    public WallSide wallSide;
    public float padding;

    private BoxCollider2D m_collider;
    private Camera mainCamera;

    void Start()
    {
        mainCamera = Camera.main;
        m_collider = GetComponent<BoxCollider2D>();

        // Without a collider, the component disables itself and skips placement.
        if (m_collider == null)
        {
            Debug.LogError("BoxCollider2D이 없습니다.");
            enabled = false;
            return;
        }

        SetColliderPosition();
    }


    void SetColliderPosition()
    {
        float screenHeight = mainCamera.orthographicSize * 2f;
        float screenWidth = screenHeight * mainCamera.aspect;
        float zoneHeight = zone.size.y;
        float zoneWidth = zone.size.x;
        float c_Padding = 1f; // 벽 간 패딩 조정

        switch (wallSide)
        {
            // Example: screenHeight 10, zone width 6 and padding 0.5 give size (1, 13) and offset
            // x = -3 - 0.5 - 0.5 = -4, so the wall's inner face sits padding beyond the zone's
            // left edge.
            case WallSide.Left:
                m_collider.size = new Vector2(c_Padding, screenHeight + (c_Padding + padding) * 2f); // 두 배 패딩 추가
                m_collider.offset = new Vector2(-zoneWidth / 2f - c_Padding / 2f - padding, 0f);
                break;

            case WallSide.Right:
                m_collider.size = new Vector2(c_Padding, screenHeight + (c_Padding + padding) * 2f); // 두 배 패딩 추가
                m_collider.offset = new Vector2(zoneWidth / 2f + c_Padding / 2f + padding, 0f);
                break;

            case WallSide.Top:
                m_collider.size = new Vector2(zoneWidth + (c_Padding + padding) * 2f, c_Padding); // 두 배 패딩 추가
                // Only the top wall adds zone.offset, so it follows a zone collider shifted from
                // its transform.
                m_collider.offset = zone.offset +new Vector2(0f, zoneHeight / 2f + c_Padding / 2f + padding);
                break;

            case WallSide.Bottom:
                m_collider.size = new Vector2(screenWidth + (c_Padding + padding) * 2f, c_Padding); // 두 배 패딩 추가
                // The bottom wall is placed from the camera view rather than the zone: half the
                // screen height, plus a tenth of that half, plus padding below centre.
                m_collider.offset = new Vector2(0f, -screenHeight / 2f - screenHeight / 2f / 10f - padding);
                break;
        }
    }
}
