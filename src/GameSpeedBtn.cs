/*
 * Cycles the game speed through speedValues on each click, stores the chosen index in the slot
 * save data and applies it to Time.timeScale. Awake restores the saved index and caches each speed
 * line's resting position. OnEnable reapplies the scale and redraws the button instantly, and
 * OnDisable returns time to normal speed. UpdateUI redraws the label, arrow sprite and speed lines
 * with DOTween, AnimateArrow plays a grow-and-fade pulse, and hover tweens the button's scale.
 */
using DG.Tweening;
using Unity.VisualScripting;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class GameSpeedBtn : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] CanvasGroup gameSpeedCG;
    [SerializeField] Text gameSpeedTxt;
    [SerializeField] Image gameSpeedArrow;
    [SerializeField] Sprite[] gameSpeedArrowSprites;
    [SerializeField] Image[] gameSpeedLines;
    private int currentSpeedIndex;
    private Vector2[] lineInitPos;

    /// <summary>
    /// Index 0 runs at 1x and index 1 at 1.5x; the saved index and both sprite and line arrays must
    /// cover every index used here.
    /// </summary>
    private readonly float[] speedValues = { 1f, 1.5f };

    private void Awake()
    {
        // The saved index must lie within speedValues, otherwise the lookup on the next line
        // throws.
        currentSpeedIndex = SingletonPass<GameDataManager>.instance.slotsaveData.speedIndex;
        Time.timeScale = speedValues[currentSpeedIndex];

        // 초기 위치 저장
        lineInitPos = new Vector2[gameSpeedLines.Length];
        // Positions are cached before any tween moves the lines, so every slide-in has a fixed
        // resting point to return to.
        for (int i = 0; i < gameSpeedLines.Length; i++)
        {
            lineInitPos[i] = gameSpeedLines[i].rectTransform.anchoredPosition;
        }
    }

    private void OnEnable()
    {
        transform.localScale = Vector2.one;
        Time.timeScale = speedValues[currentSpeedIndex];
        SetAlpha(gameSpeedArrow, 0f);
        UpdateUI(true);
    }

    private void OnDisable()
    {
        // Leaving the scene or hiding the button drops the game back to 1x; OnEnable reapplies the
        // stored index.
        Time.timeScale = 1f;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        AudioController.PlaySound(AudioController.Sounds.uiMetalTap);
        // With two values the index wraps 0 → 1 → 0.
        currentSpeedIndex = (currentSpeedIndex + 1) % speedValues.Length;
        SingletonPass<GameDataManager>.instance.slotsaveData.speedIndex = currentSpeedIndex;
        Time.timeScale = speedValues[currentSpeedIndex];
        UpdateUI(false);

        AnimateArrow();
    }

    private void UpdateUI(bool instant = false)
    {
        // The label comes from the index, not the multiplier: index 1 shows "2X" while timeScale
        // is 1.5.
        gameSpeedTxt.text = (currentSpeedIndex + 1).ToString() + "X";
        gameSpeedArrow.sprite = gameSpeedArrowSprites[currentSpeedIndex];
        gameSpeedArrow.SetNativeSize();

        for (int i = 0; i < gameSpeedLines.Length; i++)
        {
            Image line = gameSpeedLines[i];
            RectTransform rt = line.rectTransform;

            // 이전 트윈 정지
            line.DOKill();
            rt.DOKill();

            if (currentSpeedIndex > 0)
            {
                line.gameObject.SetActive(true);

                // 시작 설정
                if (instant)
                {
                    rt.anchoredPosition = lineInitPos[i];
                    line.color = new Color(line.color.r, line.color.g, line.color.b, (i <= currentSpeedIndex) ? 1f : 0f);
                }
                else
                {
                    // Non-instant redraws slide each line in from 30 units left while fading it to
                    // its target alpha.
                    rt.anchoredPosition = new Vector2(lineInitPos[i].x - 30f, lineInitPos[i].y);
                    line.color = new Color(line.color.r, line.color.g, line.color.b, 0f);

                    rt.DOAnchorPos(lineInitPos[i], 0.3f).SetEase(Ease.OutBack);
                    line.DOFade((i <= currentSpeedIndex) ? 1f : 0f, 0.3f);
                }
            }
            else
            {
                if (instant)
                {
                    line.gameObject.SetActive(false);
                }
                else
                {
                    // The line stays active until its fade ends, then is hidden.
                    line.DOFade(0f, 0.2f).OnComplete(() => line.gameObject.SetActive(false));
                }
            }
        }
    }

    private void AnimateArrow()
    {
        gameSpeedArrow.transform.DOKill();

        // Resetting scale first makes rapid clicks restart the pulse from size 1 instead of
        // growing further.
        gameSpeedArrow.transform.localScale = Vector3.one;
        gameSpeedArrow.transform.DOScale(3f, 0.5f).SetEase(Ease.OutBack);

        gameSpeedArrow.DOKill();

        SetAlpha(gameSpeedArrow, 1);
        gameSpeedArrow.DOFade(0, 0.5f);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        transform.DOScale(1.1f, 0.3f).SetEase(Ease.OutBack);
        gameSpeedCG.DOFade(1f, 0.3f);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack);
        gameSpeedCG.DOFade(1f, 0.3f);
    }

    /// <summary>
    /// Only Image and Text are handled; any other component is left unchanged.
    /// </summary>
    public void SetAlpha(Component uiComponent, float alpha)
    {
        if (uiComponent is Image img)
        {
            var color = img.color;
            color.a = alpha;
            img.color = color;
        }
        else if (uiComponent is Text txt)
        {
            var color = txt.color;
            color.a = alpha;
            txt.color = color;
        }
    }
}
