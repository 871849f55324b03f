using DG.Tweening;
using TMPro;
using UnityEngine;

/// <summary>
/// Notice line of the mystery event screen, used when a choice has nothing to act on (no scroll to
/// upgrade, remove or copy).
/// </summary>
public class UIMysteryEventPanel : MonoBehaviour
{
    [SerializeField] private CanvasGroup noticeCG;
    [SerializeField] private TextMeshProUGUI noticeTxt;
    [SerializeField] private float showTime = 2f;

    private Sequence noticeSeq;

    /// <summary>
    /// Fades the text in, holds it for showTime, then fades it out.
    /// </summary>
    public void ShowResultText(string text)
    {
        noticeTxt.text = text;
        noticeSeq?.Kill();
        noticeCG.alpha = 0f;
        noticeSeq = DOTween.Sequence()
            .Append(noticeCG.DOFade(1f, 0.3f))
            .AppendInterval(showTime)
            .Append(noticeCG.DOFade(0f, 0.3f));
    }
}
