using System;
using UnityEngine;

/// <summary>
/// Slingshot aim: the reticle follows the (possibly overridden) pointer away from the anchor it was
/// started on. Drag length gives the power (0..1) and the shot goes the opposite way of the drag,
/// or along it under backward control. The anchor is turned so its -right axis shows the shot.
/// </summary>
public class Reticle : MonoBehaviour
{
    /// <summary> (aimThreshold, shootThreshold) </summary>
    public event Action<float, float> onStartedReticle;
    /// <summary> (power) on every drag update </summary>
    public event Action<float> onSelectedReticle;
    /// <summary> (angleZ, power) when released with enough power </summary>
    public event Action<float, float> onDeselectedReticle;
    public event Action onCanceledReticle;

    [SerializeField] private float maxDragDistance = 3f;
    [Range(0, 1)][SerializeField] private float aimThreshold = 0.1f;

    private Camera mainCamera;
    private float shootThreshold;
    private bool isBackward;
    private float angleZ;
    private float power;

    public float ShootThreshold => shootThreshold;

    public void Setup(Entity owner)
    {
        mainCamera = Camera.main;
        if (owner is Player player)
        {
            shootThreshold = player.WeaponBehavior.WeaponData.ShootThreshold;
        }
    }

    public void SetBackwardControll(bool isOn)
    {
        isBackward = isOn;
    }

    public void StartSelected(GameObject target)
    {
        power = 0f;
        onStartedReticle?.Invoke(aimThreshold, shootThreshold);
    }

    public void Selected(GameObject target)
    {
        Vector3 pointer = mainCamera.ScreenToWorldPoint(MonkeyPatch.GetMousePosition());
        pointer.z = 0f;
        transform.position = pointer;

        // Example: with maxDragDistance 3, dragging 1.5 straight down gives power 0.5 and a shot
        // straight up (90 degrees).
        Vector3 drag = pointer - target.transform.position;
        drag.z = 0f;
        power = Mathf.Clamp01(drag.magnitude / maxDragDistance);

        Vector3 shotDir = isBackward ? drag : -drag;
        angleZ = Mathf.Atan2(shotDir.y, shotDir.x) * Mathf.Rad2Deg;
        target.transform.rotation = Quaternion.Euler(0f, 0f, angleZ + 180f);

        onSelectedReticle?.Invoke(power);
    }

    /// <summary>
    /// Releasing below the shoot threshold counts as a cancel.
    /// </summary>
    public void Deselect()
    {
        if (power >= shootThreshold && power > 0f)
        {
            onDeselectedReticle?.Invoke(angleZ, power);
        }
        else
        {
            onCanceledReticle?.Invoke();
        }

        gameObject.SetActive(false);
    }

    public void CancelDeselect()
    {
        onCanceledReticle?.Invoke();
        gameObject.SetActive(false);
    }
}
