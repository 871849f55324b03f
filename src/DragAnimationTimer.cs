/*
 * Shows a drag hint object after a period with no mouse or touch input, and hides it again once
 * input resumes. StartTimer runs a per-frame coroutine that adds unscaled frame time to idleTimer
 * while no pointer is down, shows the hint when the wait is reached, and restarts itself when a
 * pointer goes down while the hint is shown. StopTimer ends the coroutine, hides the hint and
 * clears the count, and StartTimer always calls it first, so at most one coroutine runs.
 */
using System.Collections;
using UnityEngine;

public class DragAnimationTimer : MonoBehaviour
{
    [SerializeField]
    [Tooltip("입력이 없을 때 재노출까지 대기 시간(초, unscaled)")]
    private float idleToShowSeconds = 15f;

    [SerializeField]
    [Tooltip("Time.timeScale=0일 때 타이머 일시정지")]
    private bool pauseWhenTimeScaleZero = true;

    [Header("Behavior")]
    [SerializeField] GameObject dragAnimationPrefab;

    /* runtime state */
    private float idleTimer;
    private bool isShown;
    private bool isActive;

    private GameObject dragAnimationObj;
    private Coroutine timerCo;

    public void StartTimer(bool immediatelyActive = false)
    {
        StopTimer();
        // With immediatelyActive the wait is 0, so the first unpaused frame with no pointer down
        // shows the hint, because idleTimer, which is at least 0, already meets it.
        float waitTime = immediatelyActive ? 0f : idleToShowSeconds;
        isActive = true;
        timerCo = StartCoroutine(Cor_DragAnimationTimer(waitTime));
    }

    public void StopTimer()
    {
        isActive = false;

        if (timerCo != null)
        {
            StopCoroutine(timerCo);
            timerCo = null;
        }

        ActiveDragAnimation(false);

        idleTimer = 0f;
    }

    private IEnumerator Cor_DragAnimationTimer(float time)
    {
        while (isActive)
        {
            // When pausing is enabled and timeScale is 0, the frame neither counts idle time nor
            // checks pointers.
            bool runTimer = !pauseWhenTimeScaleZero || !Mathf.Approximately(Time.timeScale, 0f);

            if (runTimer)
            {
                if (IsAnyPointerActive())
                {
                    idleTimer = 0f;

                    if (isShown)
                    {
                        // Restarting stops this coroutine, hides the hint and begins a fresh full
                        // wait of idleToShowSeconds, so the hint comes back only after another
                        // idle period.
                        StartTimer(false);
                        yield break;
                    }
                }

                if (!isShown)
                {
                    // Unscaled time keeps counting under slow motion. A pointer held down resets
                    // the count to 0 each frame, so the count only grows across frames with no
                    // input.
                    idleTimer += Time.unscaledDeltaTime;
                    if (!isShown && idleTimer >= time)
                    {
                        ActiveDragAnimation(true);
                    }
                }
            }

            yield return null;
        }
    }


    bool IsAnyPointerActive()
    {
        // ① 마우스
        if (Input.GetMouseButtonDown(0) || Input.GetMouseButton(0))
            return true;

        // ② 터치(모바일·PC 터치스크린)
        for (int i = 0; i < Input.touchCount; ++i)
        {
            Touch t = Input.GetTouch(i);
            // Ended and Canceled touches do not count as active.
            if (t.phase == TouchPhase.Began ||
                t.phase == TouchPhase.Moved ||
                t.phase == TouchPhase.Stationary)
                return true;
        }

        return false;
    }

    public void ActiveDragAnimation(bool isActive)
    {
        // The parameter shadows the isActive field: here it is the show flag, and the coroutine's
        // loop flag is left untouched.
        isShown = isActive;
        idleTimer = 0f;

        // The hint object is instantiated once, on first show, at 1.3 times scale, and is reused
        // afterward.
        if (isActive && !dragAnimationObj)
        {
            dragAnimationObj = Instantiate(dragAnimationPrefab);
            dragAnimationObj.transform.localScale = Vector3.one * 1.3f;
        }

        dragAnimationObj?.SetActive(isActive);
    }
}
