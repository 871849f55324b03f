/*
 * Reveals one or two paper images as a horizontal fill driven by a single 0-to-1 progress value,
 * and slides a rod RectTransform along with the fill edge. Awake switches both images to
 * horizontal Filled mode and resets everything to zero. Open tweens progress to 1 with DOTween,
 * and every tween step goes through SetProgress, which clamps the value and updates both fills and
 * the rod together. Disabling the component kills any running tween and snaps back to closed, so
 * the scroll is empty again when it next appears.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ScrollUnrollAnimator : MonoBehaviour
{
    [SerializeField] private Image deckPaperImg;
    [SerializeField] private Image relicPaperImg;
    [SerializeField] private RectTransform paperRect;

    [SerializeField] private RectTransform rodRect;
    [SerializeField] private float rodOffsetX = 0f;

    [SerializeField] private Direction direction = Direction.RightToLeft;
    [SerializeField] private float openDuration = 0.6f;
    [SerializeField] private Ease ease = Ease.Linear;

    private float progress;
    private Tween tween;

    private void Awake()
    {
        SetupPaper(relicPaperImg);
        SetupPaper(deckPaperImg);

        // When no paper rect is assigned, the deck paper's own rect becomes the reference that rod
        // positions are measured from.
        if (paperRect == null && deckPaperImg != null)
        {
            paperRect = deckPaperImg.rectTransform;
        }

        ResetImmediate();
    }

    private void OnDisable()
    {
        ResetImmediate();
    }

    public void Open()
    {
        Play(1f, openDuration);
    }

    public void ResetImmediate()
    {
        tween?.Kill();
        tween = null;

        progress = 0f;
        ApplyPaperFill(relicPaperImg, progress);
        ApplyPaperFill(deckPaperImg, progress);
        UpdateRod(progress);
    }

    private void SetupPaper(Image img)
    {
        if (!img) return;

        img.type = Image.Type.Filled;
        img.fillMethod = Image.FillMethod.Horizontal;
        // A direction whose integer value is 0 fills from the left edge; any other value fills
        // from the right.
        img.fillOrigin = (int)direction == 0 ? (int)Image.OriginHorizontal.Left : (int)Image.OriginHorizontal.Right;
        img.fillAmount = 0f;
    }

    private void Play(float targetProgress, float duration)
    {
        tween?.Kill();

        // The tween starts from the current progress, so calling Open mid-animation continues from
        // there instead of jumping back; SetUpdate(true) keeps it running while the time scale is
        // zero.
        tween = DOVirtual.Float(progress, targetProgress, duration, SetProgress)
                         .SetEase(ease)
                         .SetUpdate(true);
    }

    private void SetProgress(float targetProgress)
    {
        progress = Mathf.Clamp01(targetProgress);
        ApplyPaperFill(relicPaperImg, progress);
        ApplyPaperFill(deckPaperImg, progress);
        UpdateRod(progress);
    }

    private void ApplyPaperFill(Image img, float targetProgress)
    {
        if (!img) return;

        // Fill origin is set again on every update, not only once in SetupPaper.
        img.fillOrigin = (int)direction == 0 ? (int)Image.OriginHorizontal.Left : (int)Image.OriginHorizontal.Right;
        img.fillAmount = targetProgress;
    }

    private void UpdateRod(float targetProgress)
    {
        if (!rodRect || !paperRect) return;

        float width = paperRect.rect.width;
        float basePosX = paperRect.anchoredPosition.x;

        float currentWidth;

        // basePosX is treated as the paper's centre. Example: width 400, base X 0, progress 0.25
        // gives -200 + 100 = -100 when filling from the left, and 200 - 100 = 100 when filling
        // from the right.
        if ((int)direction == 0)
            currentWidth = basePosX - (width * 0.5f) + (width * targetProgress);
        else
            currentWidth = basePosX + (width * 0.5f) - (width * targetProgress);

        Vector2 pos = rodRect.anchoredPosition;
        pos.x = currentWidth + rodOffsetX;
        rodRect.anchoredPosition = pos;
    }
}
