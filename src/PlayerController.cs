using UnityEngine;

public class PlayerController : MonoBehaviour
{
    [Header("플레이어 설정")]
    [SerializeField] private Transform bowPivot; // 활의 회전 중심점
    [SerializeField] private GameObject bowVisual; // 활의 시각적 표현
    [SerializeField] private float rotationSpeed = 10f; // 회전 속도
    
    [Header("애니메이션")]
    [SerializeField] private Animator animator; // 캐릭터 애니메이터
    /// <summary>
    /// Bow state values: 0 idle, 1 aim start, 2 full aim, 3 shoot.
    /// </summary>
    [SerializeField] private string bowStateParam = "BowState"; // 애니메이터 파라미터 이름
    [SerializeField] private float aimPowerThreshold = 0.3f; // 조준 모션 시작 임계값
    
    private BowController bowController; // 활 컨트롤러 참조
    private Vector3 lastMousePos;
    private bool isAiming = false;
    private float currentPower = 0f;
    
    private void Awake()
    {
        // 활 컨트롤러 가져오기
        bowController = GetComponent<BowController>();
        
        // 활 컨트롤러가 없으면 생성
        if (bowController == null)
        {
            // A component added at runtime starts with default settings and no arrow prefab.
            bowController = gameObject.AddComponent<BowController>();
        }
        
        // 활 회전 피벗이 없으면 기본값 설정
        if (bowPivot == null)
        {
            bowPivot = transform;
        }
    }
    
    /// <summary>
    /// Rotation runs first, so lastMousePos is refreshed every frame before the animation step
    /// reads it.
    /// </summary>
    private void Update()
    {
        // 활 회전 처리
        RotateBowTowardsMouse();
        
        // 활 애니메이션 처리
        HandleBowAnimation();
    }
    
    // 활 애니메이션 상태 처리
    private void HandleBowAnimation()
    {
        // 마우스 버튼이 눌렸을 때
        if (Input.GetMouseButtonDown(0))
        {
            isAiming = true;
            lastMousePos = GetMouseWorldPosition();
        }
        // 마우스 버튼을 누르고 있는 동안
        else if (Input.GetMouseButton(0) && isAiming)
        {
            Vector3 currentMousePos = GetMouseWorldPosition();
            
            // BowController에서 현재 파워 가져오기
            if (bowController != null)
            {
                // Power as a share of maxPower, in 0..1 like the threshold.
                currentPower = bowController.CurrentPowerRatio;
            }
            else
            {
                // 마우스 이동 거리에 따른 힘 계산
                float dragDistance = Vector3.Distance(lastMousePos, currentMousePos);
                currentPower = Mathf.Clamp01(dragDistance * 0.05f);
            }
            
            // 애니메이션 상태 업데이트
            UpdateAnimationState();
        }
        // 마우스 버튼에서 손을 뗐을 때
        else if (Input.GetMouseButtonUp(0) && isAiming)
        {
            isAiming = false;
            
            // 발사 애니메이션 트리거
            if (animator != null)
            {
                animator.SetInteger(bowStateParam, 3); // 발사 상태 (상태값 3)
                
                // 발사 애니메이션 후 알아서 복귀 처리
                StartCoroutine(ResetToIdle());
            }
            
            currentPower = 0f;
        }
    }
    
    // 파워에 따른 애니메이션 상태 업데이트
    private void UpdateAnimationState()
    {
        if (animator == null) return;
        
        // 파워에 따른 상태 변경
        if (currentPower <= 0.01f)
        {
            animator.SetInteger(bowStateParam, 0); // 기본 상태
        }
        else if (currentPower < aimPowerThreshold)
        {
            animator.SetInteger(bowStateParam, 1); // 조준 시작 상태
        }
        else
        {
            animator.SetInteger(bowStateParam, 2); // 최대 조준 상태
        }
    }
    
    // 기본 상태로 돌아가기
    private System.Collections.IEnumerator ResetToIdle()
    {
        yield return new WaitForSeconds(0.5f); // 발사 후 대기
        
        animator.SetInteger(bowStateParam, 0); // 기본 상태로 되돌림
    }
    
    // 마우스 방향으로 활 회전
    private void RotateBowTowardsMouse()
    {
        // 마우스 위치 가져오기 (월드 좌표)
        Vector3 mousePos = GetMouseWorldPosition();
        
        // 활 피벗과 마우스 위치의 방향 계산
        Vector3 direction = mousePos - bowPivot.position;
        direction.z = 0; // Z축은 고정 (2D 게임)
        
        if (direction != Vector3.zero)
        {
            // 목표 회전값 계산
            Quaternion targetRotation = Quaternion.LookRotation(Vector3.forward, direction);
            
            // 부드러운 회전 적용
            bowPivot.rotation = Quaternion.Slerp(bowPivot.rotation, targetRotation, rotationSpeed * Time.deltaTime);
            
            // 필요하다면 활의 시각적 표현도 적절히 뒤집어야 함
            if (bowVisual != null)
            {
                // 마우스가 왼쪽에 있으면 활을 좌우로 뒤집기
                Vector3 localScale = bowVisual.transform.localScale;
                if (direction.x > 0)
                {
                    localScale.x = Mathf.Abs(localScale.x);
                }
                else
                {
                    // Straight up or down (x = 0) counts as left.
                    localScale.x = -Mathf.Abs(localScale.x);
                }
                bowVisual.transform.localScale = localScale;
            }
        }
        
        // 현재 마우스 위치 저장
        lastMousePos = mousePos;
    }
    
    // 마우스 위치를 월드 좌표로 변환
    private Vector3 GetMouseWorldPosition()
    {
        // 카메라 깊이를 맞춘 마우스 화면 좌표
        Vector3 mousePos = Input.mousePosition;
        mousePos.z = -Camera.main.transform.position.z;
        return Camera.main.ScreenToWorldPoint(mousePos);
    }
} 
