using DG.Tweening;
using UnityEngine;

/// <summary>
/// Shakes the camera it sits on; a new shake first finishes the one still running, so the camera
/// always settles back where it was.
/// </summary>
public class CameraShake : MonoBehaviour
{
    [SerializeField] private float duration = 0.3f;
    [SerializeField] private float strength = 0.2f;
    [SerializeField] private int vibrato = 20;

    private Tween shakeTween;

    public void Shake()
    {
        shakeTween?.Complete();
        shakeTween = transform.DOShakePosition(duration, new Vector3(strength, strength, 0f), vibrato);
    }
}
