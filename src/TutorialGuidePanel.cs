/*
 * Shows a paged video guide. StartGuide stores the clips and message key, activates the panel and
 * shows the first page. It then waits until the confirm button's fade-out sets isConfirmed, clears
 * both callbacks and hides the panel. Each page sets the prev, next and confirm buttons, a
 * localized message and a prepared clip, and prev and next rerun ShowPage for the new page.
 * ShowTutorialClear reuses the panel for a separate clear screen.
 */
using DG.Tweening;
using I2.Loc;
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Video;

public class TutorialGuidePanel : MonoBehaviour
{
    [SerializeField] private VideoPlayer videoPlayer;
    [SerializeField] private TextMeshProUGUI messageTMP;
    [SerializeField] private Button confrimBtn;
    [SerializeField] private CanvasGroup canvasGroup;
    [SerializeField] private GameObject tutorialClearPanel;
    [SerializeField] private Button prevBtn;
    [SerializeField] private Button nextBtn;

    private string messageKey;
    private VideoClip[] clips;
    private int currentPage;
    private bool isConfirmed = false;

    public VideoPlayer.EventHandler OnVideoClipLoopEnd;
    public Action OnTutorialEnd;

    private void Awake()
    {
        prevBtn.onClick.AddListener(PrebButtonClickEvent);
        nextBtn.onClick.AddListener(NextButtonClickEvent);
        confrimBtn.onClick.AddListener(ConfirmButtonClickEvent);
    }

    public IEnumerator StartGuide(VideoClip[] clips, string msgKey)
    {
        this.clips = clips;
        messageKey = msgKey;
        currentPage = 0;
        isConfirmed = false;
        canvasGroup.alpha = 0;

        // Subscribes the delegate the field holds at this moment, so callers must add their
        // handlers before StartGuide; the same delegate is removed below.
        videoPlayer.loopPointReached += OnVideoClipLoopEnd;

        // Must come before ShowPage, because PlayVideo is started with StartCoroutine, which Unity
        // refuses on an inactive object.
        gameObject.SetActive(true);

        yield return ShowPage(clips[currentPage]);

        yield return new WaitUntil(() => isConfirmed);

        videoPlayer.loopPointReached -= OnVideoClipLoopEnd;

        OnVideoClipLoopEnd = null;
        // OnTutorialEnd has already run and been cleared by the confirm click, so its handlers run
        // once per guide.
        OnTutorialEnd?.Invoke();
        OnTutorialEnd = null;

        gameObject.SetActive(false);
    }

    private IEnumerator ShowPage(VideoClip clip)
    {
        bool hasPrev = currentPage > 0;
        prevBtn.gameObject.SetActive(hasPrev);

        bool hasNext = currentPage < clips.Length - 1;
        nextBtn.gameObject.SetActive(hasNext);

        // Confirm appears only on the last page, so a guide must be paged to its end before it can
        // be closed; with a single clip it shows at once.
        confrimBtn.gameObject.SetActive(!hasNext);

        // Pages get a numbered key only when there are several clips: key "A" on page 1 of three
        // clips becomes "A_1", while a single clip uses "A" as is.
        string msgCode = (clips.Length > 1) ?
            $"{messageKey}_{currentPage}" : messageKey;

        messageTMP.text = $"{LocalizationManager.GetTranslation(msgCode)}";

        yield return StartCoroutine(PlayVideo(clip));

        // The page fades in only after the video has prepared or timed out, which can take up to
        // five seconds.
        canvasGroup.DOFade(1, 0.3f);
    }

    private IEnumerator PlayVideo(VideoClip clip)
    {
        bool isSuccessed = false;
        if (clip == null)
        {
            Debug.LogWarning("VideoClip is null, skip this.");
        }
        else
        {
            videoPlayer.clip = clip;
            videoPlayer.Prepare();
            // The callback reports whether isPrepared became true within five seconds.
            yield return CoroutineUtil.WaitUntilOrTimeout(() => videoPlayer.isPrepared, 5f, result => isSuccessed = result);
        }
        // Hides the video area when the clip was null or failed to prepare, leaving only the
        // message.
        videoPlayer.gameObject.SetActive(isSuccessed);

        if (isSuccessed)
        {
            videoPlayer.Play();
            // Runs the loop handlers once at the start as well, so the caller's hint plays without
            // waiting for the first loop.
            OnVideoClipLoopEnd?.Invoke(videoPlayer);
        }
        else
        {
            Debug.LogWarning("Failed to prepare the video clip.");
        }
    }

    private void PrebButtonClickEvent()
    {
        if (currentPage > 0)
        {
            AudioController.PlaySound(AudioController.Sounds.uiDoubleTap);
            currentPage--;
            StartCoroutine(ShowPage(clips[currentPage]));
        }
    }

    private void NextButtonClickEvent()
    {
        if (currentPage < clips.Length - 1)
        {
            AudioController.PlaySound(AudioController.Sounds.uiDoubleTap);

            currentPage++;
            StartCoroutine(ShowPage(clips[currentPage]));
        }
    }
    private void ConfirmButtonClickEvent()
    {
        AudioController.PlaySound(AudioController.Sounds.uiDoubleTap);
        OnTutorialEnd?.Invoke();
        OnTutorialEnd = null;
        // isConfirmed is set only when the fade-out completes, so StartGuide deactivates the panel
        // after it has faded.
        canvasGroup.DOFade(0, 0.3f).OnComplete(() => isConfirmed = true);
    }

    public void ShowTutorialClear()
    {
        // Starting from alpha 0 with every guide element hidden, only the clear panel fades in
        // over 0.7 seconds.
        canvasGroup.alpha = 0;
        videoPlayer.gameObject.SetActive(false);
        prevBtn.gameObject.SetActive(false);
        nextBtn.gameObject.SetActive(false);
        confrimBtn.gameObject.SetActive(false);
        messageTMP.gameObject.SetActive(false);

        tutorialClearPanel.SetActive(true);
        gameObject.SetActive(true);
        canvasGroup.DOFade(1, 0.7f);
    }
}
