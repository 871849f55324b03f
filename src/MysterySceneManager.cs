/*
 * Plays a list of mystery scenes one after another. PlayScene shows one scene, moves its parts
 * down and makes them transparent, then builds a DOTween sequence that lifts and fades them in and
 * reveals the answer buttons. A button click runs OnClickChoice, which fades out the buttons and
 * description, shows that answer's result and slides in the exit button. Exit moves to the next
 * scene, or hides the result after the last one. All animation shares the single sceneSeq field,
 * which is killed and rebuilt on each scene and each choice.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class MysterySceneManager : MonoBehaviour
{
    [Header("씬 데이터 리스트")]
    [SerializeField] private List<MysterySceneData> sceneDataList;

    [SerializeField] private GameObject answer2Panel;
    [SerializeField] private GameObject answer3Panel;

    private MysteryAnswerBtn[] currentButtonGroup;
    private GameObject currentAnswerPanel;

    [Header("결과 패널")]
    [SerializeField] private CanvasGroup resultCG;
    [SerializeField] private TextMeshProUGUI resultTxt;

    [Header("나가기 버튼")]
    [SerializeField] private Button exitBtn;

    [Header("Fade 연출 Y 오프셋")]
    [SerializeField] private float fadeYOffset = 10f;

    private Sequence sceneSeq;
    private MysterySceneData currentScene;
    private int currentSceneIndex = 0; 
    /// <summary>
    /// Set by the first click so later clicks are ignored until PlayScene clears it.
    /// </summary>
    private bool choiceMade = false;

    // 🔁 재사용: 원래 anchoredPosition 저장
    private Dictionary<RectTransform, Vector2> reusableOriginalPositions = new();

    void Start()
    {
        exitBtn.onClick.AddListener(OnClickExit);
        PlayScene(0);
    }
        
    public void PlayScene(int index)
    {
        // An out-of-range index returns without changing anything, so the current scene stays on
        // screen.
        if (index < 0 || index >= sceneDataList.Count) return;
        
        currentSceneIndex = index;
        choiceMade = false;

        foreach (var s in sceneDataList)
            s.gameObject.SetActive(false);

        currentScene = sceneDataList[index];
        currentScene.gameObject.SetActive(true);
            
        resultCG.gameObject.SetActive(false);
        // Parks the exit button at x=400 so OnClickChoice can slide it to x=153.
        exitBtn.GetComponent<RectTransform>().anchoredPosition = new Vector2(400f, 114f);
        exitBtn.gameObject.SetActive(false); 

        // The panel size comes from the event asset's choice count, while button labels come from
        // the answers list.
        SetupAnswerPanel(currentScene.AnswerCount);

        // Stops the old sequence so its tweens no longer move elements that are reused here.
        sceneSeq?.Kill();
        sceneSeq = DOTween.Sequence();

        // 초기 상태
        foreach (var bg in currentScene.backgroundImages)
            InitFadeTarget(bg.GetComponent<RectTransform>(), bg);

        foreach (var obj in currentScene.objectImages)
            InitFadeTarget(obj.GetComponent<RectTransform>(), obj);

        InitFadeTarget(currentScene.descriptionGroup.GetComponent<RectTransform>(), currentScene.descriptionGroup);

        foreach (var btn in currentButtonGroup)
        {
            var rt = btn.GetComponent<RectTransform>();
            // Restoring the cached position undoes the 20-unit drop from the previous choice.
            if (!reusableOriginalPositions.ContainsKey(rt))
                reusableOriginalPositions[rt] = rt.anchoredPosition;

            rt.anchoredPosition = reusableOriginalPositions[rt];
            btn.btnCG.alpha = 0f;
            btn.btnHoverImg.fillAmount = 0f;
        }

        // Replaces any text SetupUI wrote with this scene's inspector text.
        currentScene.descriptionTextTMP.text = currentScene.descriptionText;

        for (int i = 0; i < currentButtonGroup.Length; i++)
        {
            if (i < currentScene.answers.Count)
            {
                currentButtonGroup[i].btnTxt.text = currentScene.answers[i].answerText;
            }
            else
            {
                currentButtonGroup[i].btnTxt.text = ""; // 빈 텍스트
            }
        }

        for (int i = 0; i < currentButtonGroup.Length; i++)
        {
            // Copies i because a for loop variable is shared by all lambdas; without the copy
            // every button would report the final value.
            int idx = i;
            var btn = currentButtonGroup[i].GetComponent<Button>();
            // Panels are reused between scenes, so old handlers are cleared to stop them from
            // stacking up.
            btn.onClick.RemoveAllListeners();
            btn.onClick.AddListener(() => OnClickChoice(idx));
        }

        // Join places each fade at the start of the previous 0.15s interval, which begins where
        // the previous fade ends. With two backgrounds, the first fades over 0–0.5s and the second
        // over 0.5–1.0s.
        foreach (var bg in currentScene.backgroundImages)
        {
            FadeInWithLift(bg, 0.4f);
            sceneSeq.AppendInterval(0.15f);
        }

        foreach (var obj in currentScene.objectImages)
        {
            FadeInWithLift(obj, 0.4f);
            sceneSeq.AppendInterval(0.15f);
        }

        FadeInWithLift(currentScene.descriptionGroup.GetComponent<RectTransform>(), currentScene.descriptionGroup, 0.5f);
        sceneSeq.AppendInterval(1.0f);
            
        // These join at the start of the 1.0s interval, so the buttons fill and fade in as the
        // description finishes.
        foreach (var btn in currentButtonGroup)
        {
            sceneSeq.Join(btn.btnHoverImg.DOFillAmount(1f, 0.5f));
            sceneSeq.Join(btn.btnCG.DOFade(1f, 1f));
        }
    }
    
    // 답변 패널 셋업
    private void SetupAnswerPanel(int count)
    {
        answer2Panel.SetActive(false);
        answer3Panel.SetActive(false);

        // Any count other than 2 or 3 keeps the previous panel; on the first call that field is
        // still null.
        if (count == 2)
            currentAnswerPanel = answer2Panel;
        else if (count == 3)
            currentAnswerPanel = answer3Panel;

        currentAnswerPanel.SetActive(true);
        // Passing true also collects buttons on inactive children.
        currentButtonGroup = currentAnswerPanel.GetComponentsInChildren<MysteryAnswerBtn>(true);
    }

    
    private void OnClickChoice(int choiceIndex)
    {
        if (choiceMade) return;
        choiceMade = true;

        // Clicking during the intro stops it at whatever state it has reached.
        sceneSeq?.Kill();
        sceneSeq = DOTween.Sequence();

        foreach (var btn in currentButtonGroup)
        {
            var rt = btn.GetComponent<RectTransform>();
            sceneSeq.Join(rt.DOAnchorPosY(rt.anchoredPosition.y - 20f, 0.3f));
            sceneSeq.Join(btn.btnCG.DOFade(0f, 0.3f));
        }

        var descRT = currentScene.descriptionGroup.GetComponent<RectTransform>();
        // Appended, so the description leaves after the buttons' 0.3s drop.
        sceneSeq.Append(descRT.DOAnchorPosY(descRT.anchoredPosition.y - 20f, 0.3f));
        sceneSeq.Join(currentScene.descriptionGroup.DOFade(0f, 0.3f));

        sceneSeq.AppendInterval(0.4f);

        // An index beyond the answers list shows an empty result.
        if (choiceIndex < currentScene.answers.Count)
        {
            resultTxt.text = currentScene.answers[choiceIndex].resultText;
        }
        else
        {
            resultTxt.text = ""; // 예외 처리
        }

        var resultRT = resultCG.GetComponent<RectTransform>();

        if (!reusableOriginalPositions.ContainsKey(resultRT))
            reusableOriginalPositions[resultRT] = resultRT.anchoredPosition;

        // The result panel starts fadeYOffset below its cached rest position and rises back over
        // 0.5s.
        resultRT.anchoredPosition = reusableOriginalPositions[resultRT] - new Vector2(0f, fadeYOffset);
        resultCG.alpha = 0f;
        resultCG.gameObject.SetActive(true);

        sceneSeq.Append(resultRT.DOAnchorPosY(reusableOriginalPositions[resultRT].y, 0.5f).SetEase(Ease.OutCubic));
        sceneSeq.Join(resultCG.DOFade(1f, 0.5f));
        sceneSeq.AppendInterval(0.5f);

        // The button is shown at once but stays off at x=400 until the result fade and a 0.5s
        // pause are over.
        exitBtn.gameObject.SetActive(true);
        exitBtn.GetComponent<RectTransform>().anchoredPosition = new Vector2(400f, 114f); // 초기 위치
        sceneSeq.Append(exitBtn.GetComponent<RectTransform>().DOAnchorPosX(153f, 0.5f).SetEase(Ease.OutBack));
    }

    
    private void OnClickExit()
    {
        int nextIndex = currentSceneIndex + 1;

        if (nextIndex < sceneDataList.Count)
        {
            PlayScene(nextIndex);
        }
        else
        {
            Debug.Log("모든 미스테리 씬 종료됨.");
            exitBtn.gameObject.SetActive(false);
            resultCG.gameObject.SetActive(false);
        }
    }
    
    // 🔁 재사용: Image → RectTransform + Graphic Alpha
    private void InitFadeTarget(RectTransform rt, Graphic graphic)
    {
        if (rt != null)
        {
            rt.anchoredPosition -= new Vector2(0f, fadeYOffset);
        }
        
        if (graphic != null)
        {
            // Sets the whole color to transparent white, so any tint set in the editor is
            // replaced.
            graphic.color = new Color(1f, 1f, 1f, 0f);
        }
    }

    // 🔁 재사용: CanvasGroup 초기화 + 위치 이동
    private void InitFadeTarget(RectTransform rt, CanvasGroup cg)
    {
        if (rt != null)
        {
            rt.anchoredPosition -= new Vector2(0f, fadeYOffset); 
        }

        if (cg != null)
        {
            cg.alpha = 0f;
        }
    }

    // 🔁 재사용: Image 기반 Fade
    private void FadeInWithLift(Image image, float duration)
    {
        var rt = image.GetComponent<RectTransform>();
        if (rt == null) return;

        Vector2 targetPos = rt.anchoredPosition + new Vector2(0f, fadeYOffset);
        // Joined rather than appended; the fade lasts 0.1s longer than the lift.
        sceneSeq.Join(rt.DOAnchorPosY(targetPos.y, duration));
        sceneSeq.Join(image.DOFade(1f, duration + 0.1f));
    }

    // 🔁 재사용: CanvasGroup 기반 Fade
    private void FadeInWithLift(RectTransform targetRect, CanvasGroup canvasGroup, float duration)
    {
        Vector2 targetPos = targetRect.anchoredPosition + new Vector2(0f, fadeYOffset);
        // Appended, so it starts only after everything already queued.
        sceneSeq.Append(targetRect.DOAnchorPosY(targetPos.y, duration));
        sceneSeq.Join(canvasGroup.DOFade(1f, duration + 0.1f));
    }
}
