using DG.Tweening;
using UnityEngine;

/// <summary>
/// Shotput that splits in two when tapped mid-flight; the copy flies 30° to one side and the
/// original 30° to the other.
/// </summary>
public class ShotputProjectile : DragProjectile
{
    [Header("투포환")]
    [SerializeField] private GameObject[] balls;
    [SerializeField] private Animator animator;                    // 애니메이터
    private bool canTouch = true;

    private void Awake()
    {
    }

    #region Setter

    public void SetCanTouch(bool canTouch)
    {
        this.canTouch = canTouch;
    }
    #endregion
    
    private void Update()
    {
        if (canTouch == true && Input.GetMouseButtonDown(0))
        {
            //UI위를 Touch한 경우 예외처리
            if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject()) return;

            canTouch = false; //터치로 인한 파괴 1회만 실행하기 위해, 터치 여부 파라미터 비활성화
            OnTouch();
        }
    }

    protected override void OnExitFogCollider(GameObject fogObj)
    {
        base.OnExitFogCollider(fogObj);
    }

    private void OnTouch()
    {
        //과녁 충돌 때문에 최대 충돌값 + 1 방지
        if (CurrentCollisionCount + 1 != MaxCollisions)
            CurrentCollisionCount++;

        //분리 시작
        //시각적으로 약 0.06 초 공백 발생
        balls[0].SetActive(false);
        balls[1].transform.localPosition = Vector3.zero;
        animator.enabled = false;

        //분리 종료

        //분리체 생성
        ShotputProjectile detach = Instantiate(this, transform.position, transform.rotation);
        // Clone re-runs Initialise, which also adds the copy to the alive list through
        // OnProjectileCreated.
        detach.Clone(CloneSnapshot());
        // The copy cannot be tapped, so only one split ever happens.
        detach.SetCanTouch(false);

        //발사체, 분리체 회전 값
        Vector3 comp = transform.eulerAngles;
        // Only Z rotation is kept, 30° off each side; with Z = 90 the two fly at 60 and 120.
        transform.eulerAngles = new Vector3(0, 0, comp.z - 30);
        detach.transform.eulerAngles = new Vector3(0, 0, comp.z + 30);

        //발사
        float detachSpeed = (WeaponData as ShotputWeaponData).GetDetachSpeed(DragPower);
        Shoot(detachSpeed);
        detach.Shoot(detachSpeed);
    }

    public void OnEndDissolveAnim()
    {
        OnShouldDestroy();
    }
}
