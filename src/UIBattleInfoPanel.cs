/*
 * Battle information panel that starts hidden, then reveals itself by filling mask images and
 * fading canvas groups in, and shows the current relic count. Awake zeroes every fill and alpha,
 * and Start subscribes to relic changes and runs the reveal after a short delay. AppearPanel and
 * DisappearPanel run the fill and the fade together in either direction. Each call kills earlier
 * tweens, so repeated calls continue from the current values.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
public class UIBattleInfoPanel : MonoBehaviour
{
    [SerializeField] private List<Image> maskImages;

    [Header("설정")]
    [SerializeField] private float duration;
    [SerializeField] private Ease tweenEase;

    [SerializeField] private CanvasGroup[] canvasGroup;
    //true = 채우기, false = 비우기

    [Header("유물")]
    [SerializeField] private RelicManager relicManager;
    [SerializeField] private Text relicCountTxt;

    private void Awake()
    {
        Setup();
    }

    private void Start()
    {
        //유물 이벤트 구독 시작
        InfoUIEventDispatcher.OnRelicsChanged += UpdateRelicCountText;

        // The reveal waits startDelayTime (0.5 s) through WaitForSeconds, which counts scaled
        // time.
        StartCoroutine(StartAppearPanel());
    }

    private void OnDestroy()
    {
        //유물 이벤트 구독 해제
        InfoUIEventDispatcher.OnRelicsChanged -= UpdateRelicCountText;
    }
    private void Setup()
    {
        foreach (var img in maskImages) img.fillAmount = 0f;

        foreach (var cG in canvasGroup) cG.alpha = 0;

        // Without a RelicManager the count text keeps its authored value until
        // UpdateRelicCountText is called.
        if (relicManager != null)
        {
            int relicCount = relicManager.GetAllRuntimeRelics().Count;
            relicCountTxt.text = relicCount.ToString();
        }
    }


    //프로퍼티: 유물 개수 텍스트 갱신
    public void UpdateRelicCountText()
    {
        if (relicManager == null || relicCountTxt == null)
        {
            return;
        }

        int count = relicManager.GetAllRuntimeRelics().Count;
        relicCountTxt.text = count.ToString();
    }

    private float startDelayTime = 0.5f; // 등장 전 딜레이 시간

    //마스크 이미지 트윈 효과
    public void TweenFillAll(bool show)
    {
        float target = show ? 1f : 0f;
        foreach (var img in maskImages)
        {
            // Every tween is killed before any new one starts, so a disappear right after an
            // appear reverses from the current fill instead of jumping.
            img.DOKill();
        }

        foreach (var img in maskImages)
        {
            img.DOFillAmount(target, duration).SetEase(tweenEase);
        }
    }

    public void FadeInPanel()
    {
        for (int i = 0; i < canvasGroup.Length; i++)
        {
            canvasGroup[i].DOKill();
            canvasGroup[i].DOFade(1, duration).SetEase(tweenEase);
            // blocksRaycasts changes at once, not when the tween ends, so the panel takes clicks
            // during the fade in and stops as soon as the fade out begins.
            canvasGroup[i].blocksRaycasts = true;
        }

    }

    public void FadeOutPanel()
    {
        for (int i = 0; i < canvasGroup.Length; i++)
        {
            canvasGroup[i].DOKill();
            canvasGroup[i].DOFade(0, duration).SetEase(tweenEase);
            canvasGroup[i].blocksRaycasts = false;
        }
    }

    public IEnumerator StartAppearPanel()
    {
        yield return new WaitForSeconds(startDelayTime);
        TweenFillAll(true);
        FadeInPanel();
    }


    public void AppearPanel()
    {
        TweenFillAll(true);
        FadeInPanel();
    }

    public void DisappearPanel()
    {
        TweenFillAll(false);
        FadeOutPanel();
    }
}
