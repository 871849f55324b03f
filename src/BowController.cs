using UnityEngine;

public class BowController : MonoBehaviour
{
    [Header("화살 설정")]
    [SerializeField] private GameObject arrowPrefab; // 발사할 화살 프리팹
    [SerializeField] private Transform shootPoint; // 화살 발사 위치
    [SerializeField] private float maxPower = 30f; // 최대 발사력
    [SerializeField] private float powerMultiplier = 0.05f; // 마우스 드래그 거리당 힘 배율
    
    [Header("가이드라인 설정")]
    [SerializeField] private LineRenderer guideLine; // 가이드라인 렌더러
    [SerializeField] private int guideLineResolution = 10; // 가이드라인 점 개수
    [SerializeField] private Material guideLineMaterial; // 가이드라인 재질
    [SerializeField] private float guideLineLength = 5f; // 가이드라인 길이
    
    // 마우스 위치 정보
    private Vector3 dragStartPos;
    
    // 발사 상태
    private bool isDragging = false;
    /// <summary>
    /// The clamp keeps this within 0..maxPower, so CurrentPowerRatio stays within 0..1.
    /// </summary>
    private float currentPower = 0f;
    private Vector3 shootDirection;
    
    // 발사 파워를 0-1로 정규화한 값
    public float CurrentPowerRatio => currentPower / maxPower;
    
    private void Start()
    {
        // 가이드라인 초기화
        if (guideLine == null)
        {
            guideLine = gameObject.AddComponent<LineRenderer>();
            guideLine.startWidth = 0.1f;
            guideLine.endWidth = 0.02f;
            guideLine.positionCount = guideLineResolution;
            
            if (guideLineMaterial != null)
            {
                guideLine.material = guideLineMaterial;
            }
            else
            {
                // 기본 재질 설정
                guideLine.material = new Material(Shader.Find("Sprites/Default"));
            }
            
            // 색상 그라데이션 (발사력에 따라 변경될 예정)
            guideLine.startColor = Color.red;  // 약한 발사력
            guideLine.endColor = Color.yellow; // 강한 발사력
        }
        
        // 비활성 상태로 시작
        guideLine.enabled = false;
        
        // 발사 지점이 없으면 자신의 위치 사용
        if (shootPoint == null)
        {
            shootPoint = transform;
        }
    }
    
    private void Update()
    {
        HandleInput();
        
        // On the release frame the shot fires before this block runs, so it uses the direction and
        // power from the previous frame.
        if (isDragging)
        {
            UpdateShootDirection();
            UpdatePower();
            UpdateGuideLine();
        }
    }
    
    // 입력 처리
    private void HandleInput()
    {
        // 드래그 시작
        if (Input.GetMouseButtonDown(0))
        {
            StartDragging();
            // Returns here so a press never shoots in its own frame.
            return;
        }
        
        // 드래그 끝 (발사)
        if (Input.GetMouseButtonUp(0) && isDragging)
        {
            ShootArrow();
        }
    }
    
    // 드래그 시작
    private void StartDragging()
    {
        dragStartPos = GetMouseWorldPosition();
        isDragging = true;
        guideLine.enabled = true;
    }
    
    // 발사 방향 업데이트
    private void UpdateShootDirection()
    {
        Vector3 currentDragPos = GetMouseWorldPosition();
        
        // 발사 방향 = 드래그 시작 위치에서 현재 위치로의 방향의 반대
        shootDirection = (dragStartPos - currentDragPos).normalized;
        
        // 드래그 거리에 따른 발사력 계산
        float dragDistance = Vector3.Distance(dragStartPos, currentDragPos);
        // Example: a 40-unit drag with multiplier 0.05 gives power 2. Power reaches 30 only at a
        // 600-unit drag.
        currentPower = Mathf.Clamp(dragDistance * powerMultiplier, 0f, maxPower);
    }
    
    // 발사력 업데이트 
    private void UpdatePower()
    {
    }
    
    // 가이드라인 업데이트
    private void UpdateGuideLine()
    {
        // 가이드라인 점들 계산
        Vector3[] points = new Vector3[guideLineResolution];
        
        for (int i = 0; i < guideLineResolution; i++)
        {
            // Needs at least two points. t runs from 0 to 1, so 10 points step by 1/9.
            float t = (float)i / (guideLineResolution - 1);
            
            // 발사 지점에서 발사 방향으로 직선 + 중력 효과(곡선) 추가
            Vector3 point = shootPoint.position + shootDirection * guideLineLength * t;
            
            // 간단한 포물선 효과 (중력 시뮬레이션)
            point.y -= t * t * 2f;
            
            // The end point sits 2 units below the straight line. The curve ignores power, so it
            // shows direction only.
            points[i] = point;
        }
        
        // 가이드라인 설정
        guideLine.SetPositions(points);
        
        // 발사력에 따른 색상 변화
        float powerRatio = currentPower / maxPower;
        // Replaces the red set in Start: green at no power, red at max.
        guideLine.startColor = Color.Lerp(Color.green, Color.red, powerRatio);
    }
    
    // 화살 발사
    private void ShootArrow()
    {
        // 화살 생성
        GameObject arrow = Instantiate(arrowPrefab, shootPoint.position, Quaternion.identity);
        
        // 화살 방향 설정
        Quaternion arrowRotation = Quaternion.LookRotation(shootDirection);
        // LookRotation aims the arrow's local z axis along the shot.
        arrow.transform.rotation = arrowRotation;
        
        // 화살에 힘 가하기
        Rigidbody rb = arrow.GetComponent<Rigidbody>();
        if (rb != null)
        {
            // Velocity is set directly, so speed equals currentPower whatever the mass.
            rb.linearVelocity = shootDirection * currentPower;
        }
        
        // 상태 초기화
        isDragging = false;
        currentPower = 0f;
        guideLine.enabled = false;
    }
    
    // 마우스 위치를 월드 좌표로 변환
    private Vector3 GetMouseWorldPosition()
    {
        // 카메라 깊이를 맞춘 마우스 화면 좌표
        Vector3 mousePos = Input.mousePosition;
        // Depth equals the camera's distance to z=0, so the point lands on the z=0 plane when the
        // camera sits at negative z.
        mousePos.z = -Camera.main.transform.position.z;
        return Camera.main.ScreenToWorldPoint(mousePos);
    }
}
