/*
 * Turns a press-and-hold into a skip. While the pointer is down, Update adds up time and fills the
 * gauge, and it fires onSkip once the hold reaches holdTime. When the pointer is released, or
 * right after a skip, the progress drains back toward zero.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class IntroSkipBtn : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    [Header("UI References")]
    [SerializeField] private Image gaugeFill;
    /// <summary>
    /// Seconds of continuous holding needed before onSkip fires.
    /// </summary>
    [SerializeField] private float holdTime = 2f;

    private bool isHolding = false;
    private float holdProgress = 0f;

    public System.Action onSkip;

    private void Start()
    {
        gaugeFill.fillAmount = 0;
    }

    private void Update()
    {
        if (isHolding)
        {
            holdProgress += Time.deltaTime;
            gaugeFill.fillAmount = holdProgress / holdTime;

            if (holdProgress >= holdTime)
            {
                isHolding = false;
                gaugeFill.fillAmount = 1f;

                onSkip?.Invoke();
            }
        }
        else
        {
            if (holdProgress > 0f)
            {
                // Drains at holdTime units per second, so a full gauge empties in about one second
                // whatever holdTime is; with holdTime 2, progress falls by 2 each second.
                holdProgress -= Time.deltaTime * holdTime;
                gaugeFill.fillAmount = Mathf.Clamp01(holdProgress / holdTime);
            }
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        isHolding = true;
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        isHolding = false;
    }
}
