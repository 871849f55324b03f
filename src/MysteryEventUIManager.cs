/*
 * Runs the screen for one mystery event. It puts the event title on the turn panel, and when that
 * panel's sequence completes it activates the scene whose UIId matches the event's UIID. It then
 * animates that scene's backgrounds, objects, description and answer buttons into view with
 * DOTween. Clicking an answer fades the choices out, runs that choice's effects one after another
 * through callbacks, plays the result animations for upgraded or removed decks, and reveals the
 * result panel. One shared sequence, sceneSeq, drives every animation, and
 * reusableOriginalPositions remembers the first position of each reused element so repeated
 * offsets don't add up. On the elite path, a click on the result loads the battle scene; otherwise
 * progress is saved and an exit button returns to the map.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MysteryEventUIManager : MonoBehaviour
{
    [Header("참조")]
    [SerializeField] private UIBattleTurnPanel uiTurnPanel;
    /// <summary>
    /// Supplies the selected event asset and the deck list produced by effects, and also the decks
    /// from before a reroll and the last relic acquired.
    /// </summary>
    [SerializeField] private MysteryEventManager mysteryEventMgr;
    [SerializeField] private UIMysteryEventPanel uiMysteryEventPanel;
    [SerializeField] private UIDeckListPanel uiDeckListPanel;
    [SerializeField] private UpgradeUI upgradeUI;
    [SerializeField] private UIRemoveScrollPanel uiRemoveScrollPanel;
    [SerializeField] private UIResultDeckListPanel uiResultDeckPanel;
    [SerializeField] private RelicManager relicManager;
    [SerializeField] private RelicInventory relicInventory;
    /// <summary>
    /// Used here only to refresh its deck count before deck results are shown.
    /// </summary>
    [SerializeField] private UIDeckListPanel info_uiDeckListPanel;

    /// <summary>
    /// Exposes the same list instance that OnClickChoice clears at each new choice, so effects
    /// holding it see the reset.
    /// </summary>
    public List<DeckData> AffectedDecksInChoice => affectedDecksInChoice;
    public MysteryEventSO MysteryEventSO => mysteryEventSO;
    public MysteryEventManager MysteryEventMgr => mysteryEventMgr;
    public UIMysteryEventPanel UIMysteryEventPanel => uiMysteryEventPanel;
    public UIDeckListPanel UIDeckListPanel => uiDeckListPanel;
    public UpgradeUI UpgradeUI => upgradeUI;
    public UIRemoveScrollPanel UIRemoveScrollPanel => uiRemoveScrollPanel;
    public RelicManager RelicManager => relicManager;
    public RelicInventory RelicInventory => relicInventory;

    private MysteryEventSO mysteryEventSO;
    /// <summary>
    /// Picks which branch ShowDeckResultIfAvailable plays; this class never assigns it, so it is
    /// set from outside.
    /// </summary>
    public DeckListMode selectedDeckList;

    [Header("씬 데이터 리스트")]
    [SerializeField] private List<MysterySceneData> sceneDataList;
    [Header("선택지 패널")]
    [SerializeField] private GameObject answer2Panel;
    [SerializeField] private GameObject answer3Panel;
    /// <summary>
    /// Set by SetupAnswerPanel; PlayScene and UpdateAllTexts index into it, so SetupAnswerPanel has
    /// to run before them.
    /// </summary>
    private MysteryAnswerBtn[] currentButtonGroup;
    private GameObject currentAnswerPanel;

    [Header("결과 패널")]
    [SerializeField] private CanvasGroup resultCG;
    [SerializeField] private TextMeshProUGUI resultTxt;
    [SerializeField] private AudioClip resultSnd;
    [SerializeField] private Button resultClickCatcher;

    [Header("나가기 버튼")]
    [SerializeField] private Button exitBtn;

    /// <summary>
    /// Holds one sequence at a time; PlayScene and OnClickChoice kill the running one before
    /// building a new one.
    /// </summary>
    private Sequence sceneSeq;
    private MysterySceneData currentScene;
    private int currentSceneIndex;

    [Header("Fade 연출 Y 오프셋")]
    [SerializeField] private float fadeYOffset = 10f;

    [Header("결과")]
    [HideInInspector] public float acquiredRelicUIScale = 1f;

    /// <summary>
    /// -1 means no choice or result yet; OnLanguageChanged only rebuilds the result text once both
    /// indexes hold real values.
    /// </summary>
    private int lastChoiceIndex = -1;
    private int lastSuccessfulResultIndex = -1;
    /// <summary>
    /// Set only on the elite path in ShowResult, and checked by OnResultPanelClicked so stray
    /// clicks before then do nothing.
    /// </summary>
    private bool isWaitingForChallengeStart = false;

    /// <summary>
    /// Filled by EnqueueResult during effects, then read and cleared by PlayResultsCoroutine.
    /// </summary>
    private List<MysteryEventUIManager.ResultStep> resultSteps = new List<MysteryEventUIManager.ResultStep>();
    private List<DeckData> affectedDecksInChoice = new List<DeckData>();

    /// <summary>
    /// Records the first anchored position seen for each button and for the result panel, so every
    /// replay resets to it instead of compounding the 20-unit drop or the fade offset.
    /// </summary>
    private Dictionary<RectTransform, Vector2> reusableOriginalPositions = new Dictionary<RectTransform, Vector2>();

    void Awake()
    {
        // Registered in Awake, before Start opens the turn panel, so the scene setup always
        // follows the turn sequence.
        uiTurnPanel.onTurnSequenceComplete.AddListener(PlaySceneSetup);

        if (resultClickCatcher != null)
        {
            resultClickCatcher.onClick.AddListener(OnResultPanelClicked);
            resultClickCatcher.gameObject.SetActive(false);
        }
    }

    void Start()
    {
        // Init must come first because ShowTurnPanel reads mysteryEventSO straight away.
        Init();
        StartCoroutine(ShowTurnPanel());
    }

    void OnEnable()
    {
        LocalizationManager.OnLocalizeEvent += OnLanguageChanged;
    }

    void OnDisable()
    {
        LocalizationManager.OnLocalizeEvent -= OnLanguageChanged;
    }

    private void Init()
    {
        exitBtn.onClick.AddListener(ReturnToMapScene);
        // Cached once; every later lookup of the event's choices, UIID and texts reads this field.
        mysteryEventSO = mysteryEventMgr.SelectedMysteryEventSO;
    }

    void PlaySceneSetup()
    {
        // Takes the first scene whose UIId equals the event's UIID.
        int targetIndex = sceneDataList.FindIndex(d => d.UIId == mysteryEventSO.UIID);

        if (targetIndex < 0)
        {
            Debug.LogError($"UI ID {mysteryEventSO.UIID}에 대응하는 SceneData가 없음");
            return;
        }
        PlayScene(targetIndex);
    }

    IEnumerator ShowTurnPanel()
    {
        int eventId = mysteryEventSO.UIID;
        string title = LocalizationManager.GetTranslation($"MysteryEvent/{eventId}_EventTitle");
        uiTurnPanel.SetBattleTurnText(title);

        // The title is set before this 0.3-second wait, so the panel opens with the text already
        // in place.
        yield return new WaitForSeconds(.3f);
        uiTurnPanel.OpenTurnPanel();
    }
    public void PlayScene(int index)
    {
        if (index < 0 || index >= sceneDataList.Count)
            return;

        currentSceneIndex = index;

        // All scenes are hidden before the chosen one is shown, so only one is active at a time.
        foreach (MysterySceneData data in sceneDataList)
        {
            data.gameObject.SetActive(false);
        }

        currentScene = sceneDataList[index];
        currentScene.SetupUI(mysteryEventSO);
        currentScene.gameObject.SetActive(true);

        resultCG.gameObject.SetActive(false);
        // Parks the exit button at (400, 114), the start point that ShowResult slides it in from.
        exitBtn.GetComponent<RectTransform>().anchoredPosition = new Vector2(400, 114);
        exitBtn.gameObject.SetActive(false);

        SetupAnswerPanel(currentScene.AnswerCount);

        sceneSeq?.Kill();
        sceneSeq = DOTween.Sequence();

        // InitFadeTarget shifts each element down and makes it transparent; the FadeInWithLift
        // calls below read that shifted position and add the offset back, so this step must come
        // first.
        foreach (Image background in currentScene.backgroundImages)
        {
            InitFadeTarget(background.GetComponent<RectTransform>(), background);
        }

        foreach (Image obj in currentScene.objectImages)
        {
            InitFadeTarget(obj.GetComponent<RectTransform>(), obj);
        }

        InitFadeTarget(currentScene.descriptionGroup.GetComponent<RectTransform>(), currentScene.descriptionGroup);

        foreach (MysteryAnswerBtn btn in currentButtonGroup)
        {
            RectTransform btnRT = btn.GetComponent<RectTransform>();

            // Only the first visit stores a position, because later visits find the button still
            // lowered by OnClickChoice.
            if (!reusableOriginalPositions.ContainsKey(btnRT))
            {
                reusableOriginalPositions[btnRT] = btnRT.anchoredPosition;
            }

            // Restores the stored position, undoing the drop from a previous choice.
            btnRT.anchoredPosition = reusableOriginalPositions[btnRT];
            btn.btnCG.alpha = 0f;
            btn.btnHoverImg.fillAmount = 0f;
        }

        UpdateAllTexts();

        for (int i = 0; i < currentButtonGroup.Length; i++)
        {
            // Each lambda captures its own copy of i; capturing the loop variable would leave
            // every button with the final index.
            int idx = i;
            var btn = currentButtonGroup[i].GetComponent<Button>();
            // The same buttons are reused for every scene, so old listeners are removed to stop
            // one click firing several choices.
            btn.onClick.RemoveAllListeners();
            btn.onClick.AddListener(() => OnClickChoice(idx));
        }

        // Each image's lift and fade is added with Join, with a 0.15-second interval appended
        // after it.
        foreach (Image background in currentScene.backgroundImages)
        {
            FadeInWithLift(background, 0.4f);
            sceneSeq.AppendInterval(0.15f);
        }

        foreach (Image obj in currentScene.objectImages)
        {
            FadeInWithLift(obj, 0.4f);
            sceneSeq.AppendInterval(0.15f);
        }

        // The description uses Append, so it starts only after everything queued before it.
        FadeInWithLift(currentScene.descriptionGroup.GetComponent<RectTransform>(), currentScene.descriptionGroup, 0.5f);

        sceneSeq.AppendInterval(1f);

        // Every button's fill (0.5s) and fade (1s) are joined together after the one-second pause.
        foreach (MysteryAnswerBtn btn in currentButtonGroup)
        {
            sceneSeq.Join(btn.btnHoverImg.DOFillAmount(1f, 0.5f));
            sceneSeq.Join(btn.btnCG.DOFade(1f, 1f));
        }

        // Buttons become clickable only at the end of the intro, since SetupAnswerPanel disabled
        // them and raycasts.
        sceneSeq.AppendCallback(() => 
        {
            foreach (MysteryAnswerBtn btn in currentButtonGroup)
            {
                btn.GetComponent<Button>().interactable = true;
                btn.btnCG.blocksRaycasts = true;
            }
        });
    }

    /// <summary>
    /// Replaces each "{KEY}" with its value and leaves unknown placeholders unchanged; for example
    /// "Lose {HP_LOSS} HP" with HP_LOSS=7 becomes "Lose 7 HP".
    /// </summary>
    private string FillTemplate(string raw, Dictionary<string, string> map)
    {
        foreach (var kvp in map)
        {
            raw = raw.Replace("{" + kvp.Key + "}", kvp.Value);
        }
        return raw;
    }

    /// <summary>
    /// Both panels are hidden first, and the one matching count, 2 or 3, is turned on.
    /// </summary>
    void SetupAnswerPanel(int count)
    {
        answer2Panel.SetActive(false);
        answer3Panel.SetActive(false);

        if (count == 2) currentAnswerPanel = answer2Panel;
        else if (count == 3) currentAnswerPanel = answer3Panel;

        currentAnswerPanel.SetActive(true);
        // Passing true also collects buttons on inactive children.
        currentButtonGroup = currentAnswerPanel.GetComponentsInChildren<MysteryAnswerBtn>(true);

        foreach (MysteryAnswerBtn btn in currentButtonGroup)
        {
            btn.GetComponent<Button>().interactable = false;
            btn.btnCG.blocksRaycasts = false;
        }
    }

    private void OnClickChoice(int choiceIndex)
    {
        // Disabling every button at once blocks a second choice while the first is being
        // processed.
        foreach (MysteryAnswerBtn btn in currentButtonGroup)
        {
            btn.GetComponent<Button>().interactable = false;
        }

        AffectedDecksInChoice.Clear();
        lastChoiceIndex = choiceIndex;

        sceneSeq?.Kill();
        sceneSeq = DOTween.Sequence();

        foreach (MysteryAnswerBtn btn in currentButtonGroup)
        {
            RectTransform btnRT = btn.GetComponent<RectTransform>();
            // Each button drops 20 units and fades out over 0.3s, all at the same time.
            sceneSeq.Join(btnRT.DOAnchorPosY(btnRT.anchoredPosition.y - 20f, 0.3f));
            sceneSeq.Join(btn.btnCG.DOFade(0f, 0.3f));
        }

        RectTransform textRT = currentScene.descriptionGroup.GetComponent<RectTransform>();
        // The description drop is appended, so it runs after the buttons finish.
        sceneSeq.Append(textRT.DOAnchorPosY(textRT.anchoredPosition.y - 20f, 0.3f));
        sceneSeq.Join(currentScene.descriptionGroup.DOFade(0f, 0.3f));

        sceneSeq.AppendInterval(0.4f);

        // The button index doubles as the index into EventChoices, the same pairing UpdateAllTexts
        // uses for labels.
        var choice = mysteryEventSO.EventChoices[choiceIndex];

        // Effects begin right away, while the fade-out sequence is still playing.
        ExecuteEffectsSequentially(choice.effects, choice, (lastResultIndex) =>
        {
            if (MysteryEventMgr.selectedDeckList != null && MysteryEventMgr.selectedDeckList.Count > 0)
            {
                ShowDeckResultIfAvailable(() => { ShowResult(); });
            }
            else
            {
                ShowResult();
            }
        });
    }

    /// <summary>
    /// Empty or null lists are ignored, and the list is copied so later changes by the caller don't
    /// alter the queued step.
    /// </summary>
    public void EnqueueResult(DeckListMode mode, List<DeckData> decks)
    {
        if (decks == null || decks.Count == 0) return;

        resultSteps.Add(new MysteryEventUIManager.ResultStep
        {
            mode = mode,
            decks = new List<DeckData>(decks)
        });
    }

    private void PlayResultsSimultaneous(string finalText)
    {
        StartCoroutine(PlayResultsCoroutine(finalText));
    }

    /// <summary>
    /// Both flags start true so a missing step never blocks the wait. Because ResultStep is a
    /// struct, Find returns a default value with null decks when no step matches, and that null
    /// check is how absence is detected. The upgrade and removal animations then run together, and
    /// the wait ends when both callbacks have fired.
    /// </summary>
    private IEnumerator PlayResultsCoroutine(string finalText)
    {
        bool upgradeDone = true;
        bool removeDone = true;

        var step = resultSteps.Find(r => r.mode == DeckListMode.Upgrade);
        if (step.decks != null)
        {
            upgradeDone = false;
            uiResultDeckPanel.PlayUpgrade(step.decks, () => upgradeDone = true);
        }

        var removeStep1 = resultSteps.Find(r => r.mode == DeckListMode.Remove);
        if (removeStep1.decks != null)
        {
            removeDone = false;
            // Only the first removed deck is shown; EnqueueResult guarantees the list is not
            // empty.
            uiResultDeckPanel.SetupForRemoveResult(removeStep1.decks[0], () => removeDone = true);
        }

        yield return new WaitUntil(() => upgradeDone && removeDone);

        // Cleared before ShowResult so steps from this choice cannot replay on the next one.
        resultSteps.Clear();
        ShowResult();
    }

    /// <summary>
    /// lastResultIndex always has a value here, because ExecuteEffectsSequentially starts it at 0
    /// and only replaces it with non-null results; for UIID 5, choice 1 and result 2 the key is
    /// "MysteryEvent/5_1_2_Result".
    /// </summary>
    private void OnAllEffectsDone(int? lastResultIndex, MysteryEventChoice choice)
    {
        int eventId = mysteryEventSO.UIID;
        int choiceIdx = lastChoiceIndex;
        int resIdx = lastResultIndex.Value;

        // Kept so OnLanguageChanged can rebuild the same key later.
        lastSuccessfulResultIndex = lastResultIndex.Value;

        string key = $"MysteryEvent/{eventId}_{choiceIdx}_{resIdx}_Result";
        string localizedResultText = LocalizationManager.GetTranslation(key);
        resultTxt.text = localizedResultText;

        PlayResultsSimultaneous(choice.resultTexts[lastResultIndex.Value]);
    }

    /// <summary>
    /// Every effect gets a reference to this manager before any of them runs, so callbacks from
    /// Apply can reach the UI. The local ExecuteNext chains them: each Apply callback advances the
    /// index and starts the next effect, so effect N+1 starts only after N reports back. The last
    /// non-null result wins; for results null, 2, null the outcome is 2. An empty list goes
    /// straight to OnAllEffectsDone with 0.
    /// </summary>
    private void ExecuteEffectsSequentially(List<IEventEffect> effects, MysteryEventChoice choice, System.Action<int?> onAllDone)
    {
        foreach (var effect in effects)
        {
            effect.InjectMysteryUI(this);
        }

        int index = 0;
        int? lastResult = 0;

        void ExecuteNext()
        {
            if (index >= effects.Count)
            {
                OnAllEffectsDone(lastResult, choice);
                return;
            }

            var effect = effects[index];

            effect.Apply(res =>
            {
                if (res != null)
                    lastResult = res;

                index++;
                ExecuteNext();
            }, choice);
        }

        ExecuteNext();
    }

    private void ShowResult()
    {
        // Elite runs skip saving here and go on to a battle instead of returning to the map.
        bool isElitePath = SingletonPass<GameDataManager>.instance.isEliteChallenge;

        if (!isElitePath)
        {
            SaveEventResult();
        }
        
        // The choice is logged to analytics every time a result is shown, on both paths.
        SingletonPass<UGSAnalyticsManager>.instance.RecordLog_MysteryEventChoice(mysteryEventSO, lastChoiceIndex);

        RectTransform resultRT = resultCG.GetComponent<RectTransform>();

        if (!reusableOriginalPositions.ContainsKey(resultRT))
        {
            reusableOriginalPositions[resultRT] = resultRT.anchoredPosition;
        }

        AudioController.PlaySound(resultSnd);
        // The panel starts fadeYOffset below its cached position at alpha 0, then rises and fades
        // in over 0.5s with OutCubic.
        resultRT.anchoredPosition = reusableOriginalPositions[resultRT] - new Vector2(0f, fadeYOffset);
        resultCG.alpha = 0f;
        resultCG.gameObject.SetActive(true);

        sceneSeq = DOTween.Sequence();
        sceneSeq.Append(resultRT.DOAnchorPosY(reusableOriginalPositions[resultRT].y, 0.5f).SetEase(Ease.OutCubic));
        sceneSeq.Join(resultCG.DOFade(1f, 0.5f));
        sceneSeq.AppendInterval(0.5f);
        // On the elite path the exit button stays hidden and the full-panel click catcher becomes
        // the only way forward.
        if (isElitePath)
        {
            exitBtn.gameObject.SetActive(false);
            if (resultClickCatcher != null)
            {
                resultClickCatcher.gameObject.SetActive(true);
            }

            isWaitingForChallengeStart = true;
        }
        else
        {
            exitBtn.gameObject.SetActive(true);
            exitBtn.GetComponent<RectTransform>().anchoredPosition = new Vector2(400f, 114f);
            // The exit button slides from x=400 to x=153 with an OutBack overshoot after the
            // half-second pause.
            sceneSeq.Append(exitBtn.GetComponent<RectTransform>().DOAnchorPosX(153f, 0.5f).SetEase(Ease.OutBack));
        }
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

    private void OnResultPanelClicked()
    {
        if (!isWaitingForChallengeStart)
        {
            return;
        }

        // The flag is cleared and the catcher hidden right after the transition starts, so further
        // clicks are ignored.
        StartBattleSceneTransition();

        isWaitingForChallengeStart = false;
        if (resultClickCatcher != null)
        {
            resultClickCatcher.gameObject.SetActive(false);
        }
    }

    public void StartBattleSceneTransition()
    {
        // The scene is loaded by name, so this string has to match a scene in the build.
        FadeSceneManager.Instance.LoadSceneWithFade("02_Battle");
    }

    /// <summary>
    /// Besides zeroing alpha, this sets the graphic's color to white, overwriting any tint set on
    /// it.
    /// </summary>
    private void InitFadeTarget(RectTransform rt, Graphic graphic)
    {
        if (rt != null)
        {
            rt.anchoredPosition -= new Vector2(0f, fadeYOffset);
        }
        if (graphic != null)
        {
            graphic.color = new Color(1f, 1f, 1f, 0f);
        }
    }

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

    /// <summary>
    /// The target is the current position plus the offset, which undoes InitFadeTarget's shift; an
    /// image at 90 rises to 100 over the duration while its fade runs 0.1s longer. Join places it
    /// alongside the last appended tween.
    /// </summary>
    private void FadeInWithLift(Image image, float duration)
    {
        RectTransform rt = image.GetComponent<RectTransform>();
        if (rt == null) return;

        Vector2 targetPos = rt.anchoredPosition + new Vector2(0f, fadeYOffset);

        sceneSeq.Join(rt.DOAnchorPosY(targetPos.y, duration));
        sceneSeq.Join(image.DOFade(1f, duration + 0.1f));
    }

    /// <summary>
    /// Same lift as the Image version, but appended, so it waits for earlier tweens in the
    /// sequence.
    /// </summary>
    private void FadeInWithLift(RectTransform targetRect, CanvasGroup canvasGroup, float duration)
    {
        Vector2 targetPos = targetRect.anchoredPosition + new Vector2(0f, fadeYOffset);
        sceneSeq.Append(targetRect.DOAnchorPosY(targetPos.y, duration));
        sceneSeq.Join(canvasGroup.DOFade(1f, duration + 0.1f));
    }

    void ExecuteEvent()
    {
    }

    private void InjectUIToEffects(List<IEventEffect> effects)
    {
        foreach (var effect in effects)
        {
            effect.InjectMysteryUI(this);
        }
    }

    /// <summary>
    /// The branch is chosen by this class's selectedDeckList, while the decks come from the
    /// manager's list. Each branch either hands onComplete to a result animation or calls it
    /// directly when there is nothing to show.
    /// </summary>
    public void ShowDeckResultIfAvailable(Action onComplete = null)
    {
        info_uiDeckListPanel.RefreshDeckCount();

        List<DeckData> lastDecks = MysteryEventMgr.selectedDeckList;

        switch (selectedDeckList)
        {
            case DeckListMode.Upgrade:
                if (lastDecks != null && lastDecks.Count > 0)
                {
                    uiResultDeckPanel.PlayUpgrade(lastDecks, onComplete);
                }
                else
                {
                    onComplete?.Invoke();
                }
                break;

            case DeckListMode.UpgradeAll:
                if (lastDecks != null && lastDecks.Count > 0)
                {
                    uiResultDeckPanel.PlayUpgradeAll(lastDecks, onComplete);
                }
                else
                {
                    onComplete?.Invoke();
                }
                break;

            case DeckListMode.Remove:
                // More than one removed deck plays the multi-removal animation; exactly one uses
                // the single-removal view.
                if (lastDecks?.Count > 1)
                {
                    uiResultDeckPanel.PlayMultipleRemoveResult(lastDecks, () => onComplete?.Invoke());
                }
                else if (lastDecks?.Count == 1)
                {
                    uiResultDeckPanel.SetupForRemoveResult(lastDecks[0], () => onComplete?.Invoke());
                }
                else
                {
                    onComplete?.Invoke();
                }
                break;
            case DeckListMode.Reroll:
                if (lastDecks != null && lastDecks.Count > 0)
                {
                    var beforeDecks = mysteryEventMgr.lastRerollBeforeDeck;
                    var afterDecks = mysteryEventMgr.selectedDeckList;

                    uiResultDeckPanel.HideAllRemoveSlots();

                    // Before and after decks are paired by index up to the shorter list, and the
                    // completion callback is attached only to the slot at the last index of
                    // beforeDecks.
                    for (int i = 0; i < Mathf.Min(beforeDecks.Count, afterDecks.Count); i++)
                    {
                        DeckData before = beforeDecks[i];
                        DeckData after = afterDecks[i];

                        Action onChangeComplete = (i == beforeDecks.Count - 1) ? () => onComplete?.Invoke() : null;

                        uiResultDeckPanel.SetupForTransformResult(i, before, after, onChangeComplete);
                    }
                }
                else
                {
                    onComplete?.Invoke();
                }
                break;

            case DeckListMode.ViewOnly:
                if (lastDecks?.Count > 0)
                {
                    uiResultDeckPanel.ShowInstant(false, lastDecks, () => onComplete?.Invoke());
                }
                else
                {
                    onComplete?.Invoke();
                }
                break;

            case DeckListMode.Relic:
                // The relic branch ignores the deck list and relies only on the manager's last
                // acquired relic.
                RelicSO relic = mysteryEventMgr.LastAcquiredRelicSO;

                if (relic != null)
                {
                    uiResultDeckPanel.PlayRelicAcquisition(relic, onComplete, acquiredRelicUIScale);
                }
                else
                {
                    onComplete?.Invoke();
                }
                break;

            default:
                onComplete?.Invoke();
                break;
        }
    }

    /// <summary>
    /// Scene texts are refreshed only once a scene is shown, and the title every time. The result
    /// text is rebuilt only while the result panel is visible and both indexes are set.
    /// </summary>
    private void OnLanguageChanged()
    {
        if (currentScene != null)
        {
            UpdateAllTexts();
        }
        int eventId = mysteryEventSO.UIID;

        string title = LocalizationManager.GetTranslation($"MysteryEvent/{eventId}_EventTitle");
        uiTurnPanel.SetBattleTurnText(title);

        if (resultCG.gameObject.activeSelf && lastChoiceIndex != -1 && lastSuccessfulResultIndex != -1)
        {
            string key = $"MysteryEvent/{eventId}_{lastChoiceIndex}_{lastSuccessfulResultIndex}_Result";
            string localizedResultText = LocalizationManager.GetTranslation(key);
            resultTxt.text = localizedResultText;
        }
    }

    private void UpdateAllTexts()
    {
        currentScene.SetupUI(mysteryEventSO); //씬 전체 텍스트 바뀌었을 경우를 대비해 다시 한번 호출

        // Defaults to 0 when the first choice has no curse-removal payment effect, and the
        // description then formats with 0.
        int protectionCostPerCurse = 0;
        if (mysteryEventSO.EventChoices.Count > 0)
        {
            var effect1 = mysteryEventSO.EventChoices[0].effects
                .FirstOrDefault(eff => eff is EventEffect_RemoveCursesAndPay) as EventEffect_RemoveCursesAndPay;

            if (effect1 != null)
            {
                protectionCostPerCurse = effect1.GetCostPerCurse(this);
            }
        }

        string rawDescTemplate = currentScene.descriptionTextTMP.text;

        // string.Format runs only when "{0}" is present; a cost of 25 turns "{0}" into "25".
        if (rawDescTemplate.Contains("{0}"))
        {
            string finalDescText = string.Format(rawDescTemplate, protectionCostPerCurse);
            currentScene.descriptionTextTMP.text = finalDescText;
        }

        // Buttons past the scene's answer count get empty labels.
        for (int i = 0; i < currentButtonGroup.Length; i++)
        {
            if (i < currentScene.answers.Count)
            {
                // ✅ 1. 현지화된 선택지 텍스트 원문 가져오기
                int eventId = mysteryEventSO.UIID;
                string key = $"MysteryEvent/{eventId}_{i}_Choice";
                string rawAnswerTemplate = LocalizationManager.GetTranslation(key);

                // ✅ 2. 안내문에 끼워 넣을 '숫자 정보'들을 배낭(Dictionary)에 담기
                var placeholders = new Dictionary<string, string>();

                // Every matching effect writes its key, so a later effect of the same kind
                // overwrites an earlier value. The gold effects form one else-if chain, so each
                // effect fills GOLD_CHANGE at most once.
                foreach (var effect in mysteryEventSO.EventChoices[i].effects)
                {
                    if (effect is EventEffect_LoseHpPercent lossEffect)
                        placeholders["HP_LOSS"] = lossEffect.Calculate().ToString();

                    if (effect is EventEffect_HealHP healEffect)
                        placeholders["HP_HEAL"] = healEffect.Calculate().ToString();

                    if (effect is EventEffect_DecreaseMaxHp maxHpEffect)
                        placeholders["MAXHP_LOSS"] = maxHpEffect.Calculate().ToString();

                    if (effect is EventEffect_ChangeGold eventEffect_ChangeGold)
                        placeholders["GOLD_CHANGE"] = eventEffect_ChangeGold.CalculateAbsoluteLoss(this).ToString();

                    else if (effect is EventEffect_GambleGold gambleEffect)
                        placeholders["GOLD_CHANGE"] = gambleEffect.Calculate().ToString();

                    else if (effect is EventEffect_RemoveCursesAndPay eventEffect_RemoveCursesAndPay)
                    {
                        placeholders["GOLD_CHANGE"] = eventEffect_RemoveCursesAndPay.CalculateTotalCost(this).ToString();
                    }

                    else if (effect is EventEffect_LoseAllGold eventEffect_LoseAllGold)
                    {
                        placeholders["GOLD_CHANGE"] = eventEffect_LoseAllGold.CalculateDisplayGold();
                    }

                    if (effect is EventEffect_ProtectionChallenge protectionEffect)
                    {
                        placeholders["PROTECTION_LOSS"] = protectionEffect.GetDisplayReductionRate();
                    }
                }

                // ✅ 3. 안내문 원문(template)에서 Dictionary 안에 저장된 모든 "{키}"를
                //       해당하는 "숫자 정보"로 빈틈 없이 한꺼번에 채워주기
                string finalAnswerText = FillTemplate(rawAnswerTemplate, placeholders);
                currentButtonGroup[i].btnTxt.text = finalAnswerText;
            }
            else
            {
                currentButtonGroup[i].btnTxt.text = "";
            }
        }
    }

    private void SaveEventResult()
    {
        SingletonPass<GameDataManager>.instance.SetSaveDeckData();
        SingletonPass<GameDataManager>.instance.SavePlayerStat();
        SingletonPass<GameDataManager>.instance.SaveStageProgressData();
    }

    public void ReturnToMapScene()
    {
        FadeSceneManager.Instance.LoadSceneWithFade("01_Map");
    }

    /// <summary>
    /// Finding no match returns default(ResultStep), and its null decks field marks the step as
    /// absent.
    /// </summary>
    private struct ResultStep
    {
        public DeckListMode mode;
        public List<DeckData> decks;
    }
}
