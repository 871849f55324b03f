/*
 * Turns a left-button drag into aiming input for a reticle. While drag is enabled, a press starts
 * aiming, zooms the camera in slightly and records the grab offset from the arrow point. Holding
 * moves a target that keeps that offset and stores its screen position in MonkeyPatch. Releasing
 * ends aiming, deselects the reticle and disables drag until SetActiveDrag enables it again. A
 * right-button release cancels instead. SetActiveDrag also starts or stops the idle drag hint
 * timer.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class GlobalClickHandler : MonoBehaviour
{
    [SerializeField] Transform arrowPoint;
    [SerializeField] Reticle reticle;
    [SerializeField] private DragAnimationTimer dragAnimationTimer;
    private Camera mainCamera;
    private float cameraInitSize;

    bool isAiming = false;
    Vector3 clickOffset;
    
    bool activeDrag = false;

    void Awake()
    {
        mainCamera = Camera.main;
    }

    public void Init(Entity owner)
    {
        // Init must run before aiming so that the zoom-out returns to this captured size.
        cameraInitSize = mainCamera.orthographicSize;
        reticle.Setup(owner);
    }

    public void SetActiveDrag(bool activeDrag, bool immediatelyActive = false)
    {
        this.activeDrag = activeDrag;

        if (activeDrag)
        {
            dragAnimationTimer?.StartTimer(immediatelyActive);
        }
        else
        {
            dragAnimationTimer?.StopTimer();
        }
    }

    public void AutoAiming()
    {
        Vector3 goAimToCircle = Vector3.zero;
        clickOffset = goAimToCircle - arrowPoint.position;

        reticle.gameObject.SetActive(true);
        reticle.transform.position = arrowPoint.position;
        reticle.StartSelected(arrowPoint.gameObject);

        // The integer overload picks a value between -Screen.height/2 and 0. The target below
        // therefore lies where x plus y equals -Screen.height/2 relative to the arrow point, using
        // screen-height values as world units. For example, with height 1080 and randomX -200, the
        // target is (-200,-340) plus the arrow point.
        float randomX = Random.Range(0, -Screen.height / 2);
        Vector3 targetPosition = new Vector3(randomX, -Screen.height / 2 - randomX, 0) - clickOffset;

        MonkeyPatch.OverrideMousePosition(mainCamera.WorldToScreenPoint(targetPosition));

        // Selection, deselection and the override reset all happen within this one call, with no
        // camera zoom.
        if (MonkeyPatch.IsOverrideActive)
        {
            reticle.Selected(arrowPoint.gameObject);
        }
       
        activeDrag = false;
        reticle.Deselect();
        MonkeyPatch.ResetOverride();
    }

    void Update()
    {
        if (!activeDrag)
        {
            return;
        }

        // A right-button release while aiming cancels. The zoom is restored and the reticle gets
        // CancelDeselect instead of Deselect, and drag stays enabled for another try.
        if (Input.GetMouseButtonUp(1) && isAiming)
        {
            isAiming = false;
            mainCamera.DOOrthoSize(cameraInitSize, 0.3f);
            reticle.CancelDeselect();
            MonkeyPatch.ResetOverride();
            return;
        }

        // 마우스 클릭(그리기)
        if (Input.GetMouseButtonDown(0) && !isAiming)
        {
            // UI가 위에 있으면 → UI 컴포넌트가 활성화된 물체(ex:Slider)이면 
            if (EventSystem.current.IsPointerOverGameObject())
            {
                // 그 물체가 Obj가 아니면 리턴.
                if (EventSystem.current.currentSelectedGameObject == null)
                {
                    return;
                }

                // Over UI, a press starts aiming only when the selected object is tagged Obj. No
                // selection, or any other tag, leaves the click to the UI.
                if (!EventSystem.current.currentSelectedGameObject.tag.Equals("Obj"))
                {
                    return;
                }
            }

            isAiming = true;
            // Zooms to 95 percent of the initial size over 0.3 s, so a size of 5 becomes 4.75.
            mainCamera.DOOrthoSize(cameraInitSize * 0.95f, 0.3f);
            Vector3 mousePosInWorldPos = mainCamera.ScreenToWorldPoint(Input.mousePosition);
            mousePosInWorldPos.z = 0; // z은 필요없어서 초기화
            // Storing the grab offset makes the target start on the arrow point. With the arrow at
            // (0,0) and a click at (1,2), the offset is (1,2), and dragging to (1,0) puts the
            // target at (0,-2).
            clickOffset = mousePosInWorldPos - arrowPoint.position;

            reticle.gameObject.SetActive(true);
            reticle.transform.position = arrowPoint.position;
            reticle.StartSelected(arrowPoint.gameObject);
        }
        // 마우스 클릭 중이면(드래그)
        else if (Input.GetMouseButton(0) && isAiming)
        {
            Vector3 mousePos = mainCamera.ScreenToWorldPoint(Input.mousePosition);
            mousePos.z = 0; // z은 필요없어서 초기화
            Vector3 targetPosition = mousePos - clickOffset;
            MonkeyPatch.OverrideMousePosition(mainCamera.WorldToScreenPoint(targetPosition));

            if (MonkeyPatch.IsOverrideActive)
            {
                reticle.Selected(arrowPoint.gameObject);
            }
        }
        // 마우스 클릭 업이면(발사)
        else if (Input.GetMouseButtonUp(0) && isAiming)
        {
            isAiming = false;
            // Drag is cleared on release, so only one shot is taken per SetActiveDrag(true).
            activeDrag = false;
            mainCamera.DOOrthoSize(cameraInitSize, 0.3f);
            reticle.Deselect();
            MonkeyPatch.ResetOverride();
        }
    }
}
