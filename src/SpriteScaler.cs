using UnityEngine;

public class SpriteScaler : MonoBehaviour
{
    // 화면 비율에 맞춰 조정할 기준 카메라
    public Camera mainCamera;     // 게임 카메라
    public float referenceWorldHeight = 10f; // 스프라이트가 설계된 기준 세계 높이
    
    private Vector3 baseScale;    // 기본 스케일 저장 (원본 스프라이트 스케일)
    
    private void Start()
    {
        // 카메라가 존재하지 않으면 메인 카메라 사용
        if (mainCamera == null)
        {
            mainCamera = Camera.main;
        }
        
        // 원본 스프라이트 스케일 저장
        baseScale = transform.localScale;
        
        // 초기 스케일 설정
        ScaleToCameraSize();
    }

    /// <summary>
    /// Runs once from Start, so later camera size changes are not followed.
    /// </summary>
    void ScaleToCameraSize()
    {
        // 화면 크기와 비율 계산
        float cameraHeight = mainCamera.orthographicSize * 2f;
        // Example: orthographicSize 6 gives height 12, a factor of 1.2 against the default 10.
        float scaleFactor = cameraHeight / referenceWorldHeight;
        
        // 최소 기준은 기본 비율이며, 화면 크기에 맞춰 스케일 조정
        transform.localScale = baseScale * scaleFactor;
    }
}
