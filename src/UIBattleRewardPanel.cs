/*
 * Drives the post-battle reward screen as a chain of stages: an opening reveal, a scroll (deck)
 * pick, an optional relic pick, an optional challenge relic, then a save and a return to the map
 * scene. OnEnable takes a snapshot of the battle outcome and starts PlayBattleRewardSequence. That
 * method resets all three panels and builds one DOTween sequence for the current brpLevel. Button
 * handlers then either claim a reward or call OnClickNextRewardLevel, which moves brpLevel forward
 * and replays the sequence. rewardDatas holds the offers for the current stage, and list item i
 * always shows rewardDatas[i], so a selected item's index also indexes the data.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each stage is animated from scratch, so the screen depends on brpLevel and on rewardDatas being
/// refilled whenever a stage starts.
/// </summary>
public class UIBattleRewardPanel : MonoBehaviour
{
    [Header("데이터 및 설정")]
    [SerializeField] private RewardCalculator rewardCalculator; // 보상 계산기 참조
    [SerializeField] private UIScrollVisual scrollVisual;
    [SerializeField] private BattleSystem battleSystem;

    /// <summary>
    /// With the cap applied in OnEnable, totalRewardCount is either 3 or 4.
    /// </summary>
    private int baseRewardCount = 3;  // 기본 보상 수량
    private int totalRewardCount;     // 추가 보상을 포함한 총 보상 수량
    private bool hasRelicReward;
    /// <summary>
    /// A copy of battleSystem.isChallengeSuccessful taken on enable, so stage navigation uses the
    /// outcome as it stood when the screen opened.
    /// </summary>
    private bool isChallengeSuccessfulOriginal;

    /// <summary>
    /// Filled by the sequence callbacks through rewardCalculator and read by OnClickGetRewardPanel
    /// through the selected item's index.
    /// </summary>
    private List<RewardData> rewardDatas; // 현재 보여질 보상 데이터 리스트 (캐싱용)

    [Header("보상 패널")]
    [SerializeField] private GameObject brpOpenPanel;               // 보상 오픈 화면
    [SerializeField] private GameObject brpDeckPanel;               // 보상 부적 선택 패널
    [SerializeField] private GameObject brpRelicPanel;              // 보상 유물 선택 패널
    /// <summary>
    /// The stage now shown. It is only advanced by OnClickNextRewardLevel, and OnEnable does not
    /// reset it.
    /// </summary>
    [SerializeField] private eRewardLevel brpLevel;
    [SerializeField] private Button brpClickPanel;  // 배경 전체를 채우는 버튼
    [Header("보상 오픈 패널")]
    [SerializeField] private Text brpOpenTxt;
    [SerializeField] private GameObject brpOpenEff;
    [SerializeField] private Image brpOpenLightEff;
    [SerializeField] private Image brpOpenGlowImg;
    [SerializeField] private ParticleSystem brpOpenGlowEff;
    [SerializeField] private GameObject brpOpenListPanel;
    [SerializeField] private GameObject brpOpenDeckItem;
    [SerializeField] private GameObject brpOpenRelicItem;
    [SerializeField] private CanvasGroup brpGoldCG;
    [SerializeField] private Text brpGoldTxt;

    [Header("보상 덱 패널")]
    [SerializeField] private Text brpDeckTxt;
    [SerializeField] private Button brpDeckSkipBtn;
    [SerializeField] private UIBRPDeckListItem[] brpDeckListItems;
    [SerializeField] private Button brpDeckGetBtn;

    [Header("보상 유물 패널")]
    [SerializeField] private Text brpRelicTxt;
    [SerializeField] private Button brpRelicSkipBtn;
    [SerializeField] private UIBRPRelicListItem[] brpRelicListItems;
    [SerializeField] private Button brpRelicGetBtn;

    [SerializeField] private GameObject uiDeckListPanel;           
    [SerializeField] private UIResultDeckListPanel uiResultDeckPanel; 

    /// <summary>
    /// Set from outside this class and shown as "+value" on the opening panel, for example 25
    /// becomes "+25".
    /// </summary>
    public int brpGoldVal;
    private Sequence brpSeq;
    private Sequence brpGetSeq;

    private void Awake()
    {
        brpClickPanel.onClick.AddListener(() => { OnClickNextRewardLevel(); });
        brpDeckSkipBtn.onClick.AddListener(() => { OnClickNextRewardLevel(); });
        brpDeckGetBtn.onClick.AddListener(() => { OnClickGetRewardPanel(); });
        brpRelicSkipBtn.onClick.AddListener(() => { OnClickNextRewardLevel(); });
        brpRelicGetBtn.onClick.AddListener(() => { OnClickGetRewardPanel(); });

        // Copying i into index gives each closure its own value; a closure that captured the loop
        // variable would see its final value.
        for (int i = 0; i < brpDeckListItems.Length; i++)
        {
            int index = i;
            brpDeckListItems[index].BRPDeckListItemBtn.onClick.AddListener(() => { OnClickSelectDeckListItem(index); });
        }

        for (int i = 0; i < brpRelicListItems.Length; i++)
        {
            int index = i;
            brpRelicListItems[index].BRPRelicListItemBtn.onClick.AddListener(() => { OnClickSelectRelicListItem(index); });
        }
    }

    private void OnEnable()
    {
        AudioController.ReleaseMusic();

        // Extra rewards are capped at one, so 3 + 2 becomes 3 + 1 = 4 deck offers.
        int extraRewards = Mathf.Min(battleSystem.ExtraRewardCount, 1);
        totalRewardCount = baseRewardCount + extraRewards;
        isChallengeSuccessfulOriginal = battleSystem.isChallengeSuccessful;
        // A relic stage follows the deck stage only after an elite, a boss or an elite challenge.
        // InitBattleRewardOpenPanel uses the same test to decide whether the relic icon is shown.
        hasRelicReward = SingletonPass<GameDataManager>.instance.currentNode == Map.NodeType.EliteEnemy ||
                         SingletonPass<GameDataManager>.instance.currentNode == Map.NodeType.Boss ||
                         SingletonPass<GameDataManager>.instance.isEliteChallenge;
        Debug.Log($"유물 획득{hasRelicReward}, {SingletonPass<GameDataManager>.instance.currentNode}");
        PlayBattleRewardSequence();
    }

    private void PlayBattleRewardSequence()
    {
        // Kills any running sequence first, so tweens from the previous stage cannot keep
        // animating objects that are reset just below.
        brpSeq?.Kill();

        brpSeq = DOTween.Sequence();

        brpOpenPanel.SetActive(false);
        brpDeckPanel.SetActive(false);
        brpRelicPanel.SetActive(false);

        // The full-screen click catcher stays off until the opening animation's final callback, so
        // a click cannot skip ahead mid-reveal.
        brpClickPanel.gameObject.SetActive(false);

        // All three panels are reset every time, not only the active one. Each stage's tweens
        // therefore start from zero scale, zero alpha and off-screen positions.
        InitBattleRewardOpenPanel();
        InitBattleRewardDeckPanel();
        InitBattleRewardRelicPanel();

        switch (brpLevel)
        {
            case eRewardLevel.Open:
                brpOpenPanel.SetActive(true);
                brpSeq.Append(brpOpenTxt.transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack));
                brpSeq.Append(brpOpenListPanel.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack));
                brpSeq.Join(brpOpenEff.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack));
                brpSeq.JoinCallback(() => AudioController.PlaySound(AudioController.Sounds.rewardOpen));
                brpSeq.Append(brpOpenLightEff.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack));
                brpSeq.Join(brpGoldCG.DOFade(1f, 0.5f));
                brpSeq.Join(brpGoldCG.GetComponent<RectTransform>().DOAnchorPosY(brpGoldCG.GetComponent<RectTransform>().anchoredPosition.y + 30f, 0.5f).SetEase(Ease.OutBack));
                // The list panel bobs between its reset Y of -65 and -80 and repeats without end
                // (-1 loops, yoyo).
                brpSeq.Join(brpOpenListPanel.transform.DOLocalMoveY(-80f, 3.0f).SetLoops(-1, LoopType.Yoyo));
                brpSeq.Join(brpOpenGlowImg.DOFade(1f, 0.5f));
                brpSeq.JoinCallback(() =>
                {
                    brpOpenGlowEff.Play();
                    brpClickPanel.gameObject.SetActive(true);
                }).SetDelay(0.2f);
                break;

            case eRewardLevel.Deck:
                brpDeckPanel.SetActive(true);
                brpSeq.Append(brpDeckTxt.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack));
                brpSeq.Append(brpDeckSkipBtn.GetComponent<RectTransform>().DOAnchorPosX(-60f, 0.5f).SetEase(Ease.OutBack));
                brpSeq.JoinCallback(() =>
                {
                    // Decks are picked when this callback runs, joined with the skip-button slide.
                    // Replaying the Deck stage picks a new set.
                    rewardDatas = rewardCalculator.PickDecks(totalRewardCount);

                    for (int i = 0; i < brpDeckListItems.Length; i++)
                    {
                        // Items beyond the number of picked rewards are hidden, so fewer picks
                        // than slots leaves empty slots out of view.
                        if (i < rewardDatas.Count)
                        {
                            ScrollVisualSO visualData = scrollVisual.GetVisualSO(rewardDatas[i].Rarity);
                            brpDeckListItems[i].SetBRPDeckListItem(rewardDatas[i], visualData);
                            brpDeckListItems[i].gameObject.SetActive(true);
                        }
                        else
                        {
                            brpDeckListItems[i].gameObject.SetActive(false);
                        }
                    }
                });
                brpSeq.Join(brpDeckGetBtn.GetComponent<RectTransform>().DOAnchorPosY(105f, 0.5f).SetEase(Ease.OutBack));
                brpSeq.Join(brpDeckGetBtn.GetComponent<CanvasGroup>().DOFade(1f, 0.5f));
                break;

            case eRewardLevel.Relic:
                bool isBoss = SingletonPass<GameDataManager>.instance.currentNode == Map.NodeType.Boss;
                bool isElite = SingletonPass<GameDataManager>.instance.currentNode == Map.NodeType.EliteEnemy;
                if (SingletonPass<GameDataManager>.instance.isEliteChallenge) isElite = true;
                // A boss offers 3 relics to choose from and an elite offers 1; boss is checked
                // first. A boss node during an elite challenge therefore still picks 3, but it
                // gets the elite title and no skip button.
                int relicPickCount = isBoss ? 3 : (isElite ? 1 : 0);

                string relicTitle = "";
                if (isElite)
                {
                    relicTitle = LocalizationManager.GetTranslation("Battle/RewardPanel_Relic_Title_Elite");
                    // The elite reward cannot be skipped; its single relic must be claimed through
                    // the get button.
                    brpRelicSkipBtn.gameObject.SetActive(false);
                }
                else if (isBoss) relicTitle = LocalizationManager.GetTranslation("Battle/RewardPanel_Relic_Title_Boss");

                brpRelicTxt.text = relicTitle;
                brpRelicPanel.SetActive(true);
                brpSeq.Append(brpRelicTxt.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack));
                brpSeq.Append(brpRelicSkipBtn.GetComponent<RectTransform>().DOAnchorPosX(-60f, 0.5f).SetEase(Ease.OutBack));
                brpSeq.JoinCallback(() =>
                {
                    rewardDatas = rewardCalculator.PickRelics(relicPickCount);

                    for (int i = 0; i < brpRelicListItems.Length; i++)
                    {
                        if (i < rewardDatas.Count)
                        {
                            brpRelicListItems[i].SetBRPRelicListItem(rewardDatas[i]);
                            brpRelicListItems[i].gameObject.SetActive(true);

                            // For elites, each shown relic is preselected and locked, so the
                            // player only confirms.
                            if (isElite)
                            {
                                brpRelicListItems[i].SetSelected(true);
                                brpRelicListItems[i].SetSelectable(false);
                            }
                        }
                        else
                        {
                            brpRelicListItems[i].gameObject.SetActive(false);
                        }
                    }

                    // Re-enables claiming, which InitBattleRewardRelicPanel turned off, only once
                    // offers exist.
                    brpRelicGetBtn.interactable = true;
                });
                brpSeq.Join(brpRelicGetBtn.GetComponent<RectTransform>().DOAnchorPosY(105f, 0.5f).SetEase(Ease.OutBack));
                brpSeq.Join(brpRelicGetBtn.GetComponent<CanvasGroup>().DOFade(1f, 0.5f));
                break;
            case eRewardLevel.ChallengeRelic:
                brpRelicPanel.SetActive(true);

                // A successful challenge always offers exactly one relic. It is preselected and
                // locked, and its skip button is hidden.
                int challengeCount = 1;
                string challengeTitle = LocalizationManager.GetTranslation("Battle/RewardPanel_Challenge_Title");
                brpRelicSkipBtn.gameObject.SetActive(false);

                brpRelicTxt.text = challengeTitle;
                brpSeq.Append(brpRelicTxt.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack));
                brpSeq.Append(brpRelicSkipBtn.GetComponent<RectTransform>().DOAnchorPosX(-60f, 0.5f).SetEase(Ease.OutBack));
                brpSeq.JoinCallback(() =>
                {
                    rewardDatas = rewardCalculator.PickRelics(challengeCount, true); 

                    for (int i = 0; i < brpRelicListItems.Length; i++)
                    {
                        if (i < rewardDatas.Count)
                        {
                            brpRelicListItems[i].SetBRPRelicListItem(rewardDatas[i]);
                            brpRelicListItems[i].gameObject.SetActive(true);

                            brpRelicListItems[i].SetSelected(true);
                            brpRelicListItems[i].SetSelectable(false);
                        }
                        else
                        {
                            brpRelicListItems[i].gameObject.SetActive(false);
                        }
                    }
                    brpRelicGetBtn.interactable = true;
                });
                brpSeq.Join(brpRelicGetBtn.GetComponent<RectTransform>().DOAnchorPosY(105f, 0.5f).SetEase(Ease.OutBack));
                brpSeq.Join(brpRelicGetBtn.GetComponent<CanvasGroup>().DOFade(1f, 0.5f));
                break;
        }
    }

    /// <summary>
    /// Puts the opening panel into its pre-animation state: gold hidden, effects at zero scale,
    /// glow transparent and particles stopped. The list panel starts at Y -65 so the bob tween has
    /// a fixed origin.
    /// </summary>
    private void InitBattleRewardOpenPanel()
    {
        brpGoldCG.alpha = 0f;
        brpGoldTxt.text = $"+{brpGoldVal}";
        brpOpenTxt.gameObject.transform.localScale = Vector2.zero;

        brpOpenEff.transform.localScale = Vector2.zero;
        brpOpenLightEff.transform.localScale = Vector2.zero;

        SetAlpha(brpOpenGlowImg, 0f);
        brpOpenGlowEff.Stop();

        brpOpenListPanel.transform.localScale = Vector2.zero;
        brpOpenListPanel.transform.localPosition = new Vector2(0f, -65f);

        bool isRelic = SingletonPass<GameDataManager>.instance.currentNode == Map.NodeType.EliteEnemy || SingletonPass<GameDataManager>.instance.currentNode == Map.NodeType.Boss || SingletonPass<GameDataManager>.instance.isEliteChallenge;

        brpOpenDeckItem.SetActive(true);
        brpOpenRelicItem.SetActive(isRelic);
    }

    private void InitBattleRewardDeckPanel()
    {
        brpDeckTxt.transform.localScale = Vector2.zero;

        // The skip button is parked off-screen at X -500, and the stage's tween slides it in to X
        // -60.
        brpDeckSkipBtn.GetComponent<RectTransform>().anchoredPosition = new Vector2(-500f, 310f);
        for (int i = 0; i < brpDeckListItems.Length; i++)
        {
            brpDeckListItems[i].gameObject.SetActive(false);
        }
        // The get button starts invisible at its final Y of 105, so only its fade shows; the
        // position tween then has nothing left to move.
        brpDeckGetBtn.GetComponent<CanvasGroup>().alpha = 0f;
        brpDeckGetBtn.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 105f);
    }

    private void InitBattleRewardRelicPanel()
    {
        brpRelicTxt.transform.localScale = Vector2.zero;
        brpRelicSkipBtn.GetComponent<RectTransform>().anchoredPosition = new Vector2(-500f, 310);

        for (int i = 0; i < brpRelicListItems.Length; i++)
        {
            brpRelicListItems[i].gameObject.SetActive(false);
        }

        brpRelicGetBtn.GetComponent<CanvasGroup>().alpha = 0f;
        brpRelicGetBtn.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 105f);
        // Claiming is disabled until the relic stage's callback has filled rewardDatas.
        brpRelicGetBtn.interactable = false;
    }

    /// <summary>
    /// Changes only the alpha channel and keeps RGB. Components that are neither Image nor Text are
    /// left unchanged.
    /// </summary>
    public void SetAlpha(Component uiComponent, float alpha)
    {
        if (uiComponent is Image img)
        {
            Color color = img.color;
            color.a = alpha;
            img.color = color;
        }
        else if (uiComponent is Text txt)
        {
            Color color = txt.color;
            color.a = alpha;
            txt.color = color;
        }
    }

    /// <summary>
    /// Stage order is Open → Deck → Relic (if hasRelicReward) → ChallengeRelic (if the challenge
    /// succeeded) → save and return. For example, a normal fight without a challenge goes Open →
    /// Deck → map, and a boss fight goes Open → Deck → Relic → map. Skip buttons and claim handlers
    /// both come through here.
    /// </summary>
    public void OnClickNextRewardLevel()
    {
        switch (brpLevel)
        {
            case eRewardLevel.Open:
                brpLevel = eRewardLevel.Deck;
                PlayBattleRewardSequence();
                break;

            case eRewardLevel.Deck:
                if (hasRelicReward)
                {
                    brpLevel = eRewardLevel.Relic;
                    PlayBattleRewardSequence();
                }
                else if (isChallengeSuccessfulOriginal)
                {
                    brpLevel = eRewardLevel.ChallengeRelic;
                    PlayBattleRewardSequence();
                }
                else
                {
                    SaveAndReturn();
                }
                break;

            case eRewardLevel.Relic:
                if (isChallengeSuccessfulOriginal)
                {
                    brpLevel = eRewardLevel.ChallengeRelic;
                    PlayBattleRewardSequence();
                }
                else
                {
                    SaveAndReturn();
                }
                break;

            case eRewardLevel.ChallengeRelic:
                // Leaving the challenge stage clears the challenge flags on the battle system, the
                // game data and the local copy before saving.
                battleSystem.isChallengeSuccessful = false;
                SingletonPass<GameDataManager>.instance.isEliteChallenge = false;
                isChallengeSuccessfulOriginal = false;
                SaveAndReturn();
                break;
        }
    }

    public void OnClickGetRewardPanel()
    {
        switch (brpLevel)
        {
            case eRewardLevel.Deck:
                {
                    // At most one item is selected because OnClickSelectDeckListItem clears the
                    // others. Its index matches rewardDatas because item i was filled from
                    // rewardDatas[i].
                    int selectedIndex = System.Array.FindIndex(brpDeckListItems, item => item.IsSelected);
                    // With nothing selected the click does nothing and the panel stays open.
                    if (selectedIndex < 0)
                    {
                        Debug.Log("부적 선택X");
                        return;
                    }

                    var deckSO = rewardDatas[selectedIndex].data;
                    DeckData addedDeck = SingletonPass<GameDataManager>.instance.AddDeck((ScrollSO)deckSO, 0);
                    AudioController.PlaySound(AudioController.Sounds.rewardGet);

                    // 이벤트 기록
                    SingletonPass<UGSAnalyticsManager>.instance.RecordLog_DeckEvent(addedDeck, eItemEvent.Select, SingletonPass<GameDataManager>.instance.currentNode, eScene.Battle, mesteryId: -1);

                    OnClickNextRewardLevel();
                    break;
                }            

            case eRewardLevel.Relic:
            case eRewardLevel.ChallengeRelic:
                {
                    bool isElite = SingletonPass<GameDataManager>.instance.currentNode == Map.NodeType.EliteEnemy;
                    bool isChallenge = (brpLevel == eRewardLevel.ChallengeRelic);
                    RelicSO selectedRelicSO = null;
                    int selectedIndex = -1;

                    // Elite and challenge stages offer one preselected relic, so the first offer
                    // is taken without a selection lookup. For a boss the player's chosen index is
                    // used.
                    if (isElite || isChallenge)
                    {
                        selectedRelicSO = (RelicSO)rewardDatas[0].data;
                    }
                    else
                    {
                        selectedIndex = System.Array.FindIndex(brpRelicListItems, item => item.IsSelected);
                        if (selectedIndex < 0)
                        {
                            Debug.Log("유물 선택 안됨");
                            return;
                        }

                        selectedRelicSO = (RelicSO)rewardDatas[selectedIndex].data;
                        SingletonPass<UGSAnalyticsManager>.instance.RecordLog_RelicEvent(selectedRelicSO, eItemEvent.Select, SingletonPass<GameDataManager>.instance.currentNode, eScene.Battle, mesteryId: -1);
                    }

                    SingletonPass<GameDataManager>.instance.AddRelic(selectedRelicSO);

                    battleSystem.Player.RelicMgr.AcquireRelic(selectedRelicSO);

                    // Stays disabled until a later relic stage's callback enables it again, so the
                    // same offer cannot be claimed twice.
                    brpRelicGetBtn.interactable = false;
                    AudioController.PlaySound(AudioController.Sounds.rewardGet);

                    // With no relic the handler stops here and does not advance the stage.
                    if (selectedRelicSO == null) break;

                    // A relic with GainAndUpgradeScrollsEffect advances only after its result
                    // sequence finishes, through HandleSpecialRelic's callback. Any other relic
                    // advances right away.
                    if (selectedRelicSO.Effect is GainAndUpgradeScrollsEffect specialEffect)
                    {
                        HandleSpecialRelic(specialEffect, selectedRelicSO);
                    }
                    else
                    {
                        OnClickNextRewardLevel();
                    }
                    break;
                }            
        }
    }

    /// <summary>
    /// Grants random scrolls, upgrades random decks, shows the results, and moves to the next stage
    /// only once the result panel calls back.
    /// </summary>
    private void HandleSpecialRelic(GainAndUpgradeScrollsEffect effect, RelicSO relicSO)
    {
        SingletonPass<GameDataManager>.instance.AddRelic(relicSO);
        battleSystem.Player.RelicMgr.AcquireRelic(relicSO);

        List<DeckData> gainedDecks = new List<DeckData>();
        var allScrolls = SingletonPass<GameDataManager>.instance.ScrollSOList;

        // Each pick is independent, so the same scroll can be gained more than once. Random.Range
        // with int arguments excludes the upper bound, giving indexes 0 to Count - 1.
        for (int i = 0; i < effect.ScrollsToGain; i++)
        {
            ScrollSO randomScroll = allScrolls[Random.Range(0, allScrolls.Count)];

            DeckData addedDeck = SingletonPass<GameDataManager>.instance.AddDeck(randomScroll);
            gainedDecks.Add(addedDeck);
        }

        if (uiDeckListPanel != null)
        {
            uiDeckListPanel.gameObject.SetActive(true);
        }

        // Shuffles the upgradable decks by a random sort key and takes up to ScrollsToUpgrade of
        // them. If fewer can upgrade, all of those are taken, for example 2 when 3 are requested.
        var upgradableDecks = SingletonPass<GameDataManager>.instance.PlayerDeck.DeckList
            .Where(deck => deck.CanUpgrade)
            .OrderBy(x => UnityEngine.Random.value)
            .Take(effect.ScrollsToUpgrade)
            .ToList();

        foreach (var deck in upgradableDecks)
        {
            deck.Upgrade();
        }

        // Union drops entries that compare equal under the default comparer, so a deck that is
        // both gained and upgraded appears once.
        var combinedList = gainedDecks.Union(upgradableDecks).ToList();
        uiResultDeckPanel.ShowSpecialSequence(combinedList, () =>
        {
            uiResultDeckPanel.Hide();
            OnClickNextRewardLevel();
        });
    }

    /// <summary>
    /// Radio-style selection: all deck items are cleared and then only the clicked index is marked.
    /// The index comes from the closures set up in Awake.
    /// </summary>
    public void OnClickSelectDeckListItem(int value)
    {
        for (int index = 0; index < brpDeckListItems.Length; index++)
        {
            brpDeckListItems[index].SetSelected(false);
        }

        brpDeckListItems[value].SetSelected(true);
    }

    public void OnClickSelectRelicListItem(int value)
    {
        for (int index = 0; index < brpRelicListItems.Length; index++)
        {
            brpRelicListItems[index].SetSelected(false);
        }

        brpRelicListItems[value].SetSelected(true);
    }

    /// <summary>
    /// Relics are cleared from the battle player's relic manager, HP and stage progress are saved,
    /// and the map scene is loaded with a fade.
    /// </summary>
    private void SaveAndReturn()
    {
        battleSystem.Player.RelicMgr.ClearAllRelics();
        SingletonPass<GameDataManager>.instance.SavePlayerStat(battleSystem.Player.CurrentHp);
        SingletonPass<GameDataManager>.instance.SaveStageProgressData();
        FadeSceneManager.Instance.LoadSceneWithFade("01_Map");
    }
}
