/*
 * Plays the reveal animation for the reward panel each time it is enabled. Every animated part is
 * first made invisible, with alphas at 0 and the list scaled to zero, the pickup sound plays, and
 * a DOTween sequence brings them in: list scale with background and glow fades together over 0.3
 * s, then the text, then the button group, about 0.9 s in all.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TreasureRewardPanel : MonoBehaviour
{
    [SerializeField]
    private Image trpBgImg;
    [SerializeField]
    private Image trpGlowImg;
    [SerializeField]
    private RectTransform trpListPanel;
    [SerializeField]
    private Text trpTxt;
    [SerializeField]
    private CanvasGroup trpGetBtnCG;
    [SerializeField]
    private Button trpGetBtn;
    [SerializeField]
    private AudioClip trpGetSnd;

    /// <summary>
    /// Kept so a later enable can kill the running sequence before building a new one.
    /// </summary>
    private Sequence trpSeq;

    private void OnEnable()
    {
        InitTreasureRewardPanel();
    }

    private void InitTreasureRewardPanel()
    {
        SetAlpha(trpBgImg, 0);
        SetAlpha(trpGlowImg, 0);
        trpListPanel.localScale = Vector2.zero;
        SetAlpha(trpTxt, 0);
        trpGetBtnCG.alpha = 0;
        AudioController.PlaySound(trpGetSnd);
        // Killing the previous sequence stops it from tweening items over the freshly reset values
        // if the panel is re-enabled mid-animation.
        trpSeq.Kill();
        trpSeq = DOTween.Sequence();
        // Append starts a step after the previous one ends; Join runs with the last appended step,
        // so the first three tweens play together.
        trpSeq.Append(trpListPanel.DOScale(1, 0.3f).SetEase(Ease.OutBack));
        trpSeq.Join(trpBgImg.DOFade(1, 0.3f));
        trpSeq.Join(trpGlowImg.DOFade(1, 0.3f));
        trpSeq.Append(trpTxt.DOFade(1, 0.3f));
        trpSeq.Append(trpGetBtnCG.DOFade(1, 0.3f));
    }

    /// <summary>
    /// Same alpha helper as on the get button: only Image and Text are changed, other components
    /// are ignored.
    /// </summary>
    public void SetAlpha(Component uiComponent, float alpha)
    {
        if (uiComponent is Image image)
        {
            var color = image.color;
            color.a = alpha;
            image.color = color;
        }
        else if (uiComponent is Text text)
        {
            var color = text.color;
            color.a = alpha;
            text.color = color;
        }
    }
}
