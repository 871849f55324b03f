/*
 * Drives the codex panel, which lists every deck scroll and relic with locked or unlocked state.
 * Opening wires the buttons once, rebuilds both data lists from GameDataManager and the slot save
 * data, shows the deck tab, and slides the panel into place before unrolling it. Tab and rarity
 * buttons both go through FilterAndDisplayItems, which reads _currentTab to choose the source list
 * and then fills pooled item views. The two pools start as the items already under the parents and
 * only grow. Open and close raise the shared blocking-panel events.
 */
using System.Collections.Generic;
using System.Linq;
using I2.Loc;               // 로컬라이징
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class UICodexPanel : MonoBehaviour
{
    private enum CodexTab { Deck, Relic }
    /// <summary>
    /// Must be set before FilterAndDisplayItems runs, because that method picks both the source
    /// list and the display routine from it.
    /// </summary>
    private CodexTab _currentTab;
    [SerializeField] private UIScrollVisual uiScrollVisual;
    
    [Header("UI")]
    [SerializeField] private GameObject codexPanel;
    [SerializeField] private GameObject deckItemPrefab;
    [SerializeField] private GameObject relicItemPrefab;
    [SerializeField] private Transform decksParent;
    [SerializeField] private Transform relicsParent;
    [SerializeField] private ScrollRect deckScrollRect;
    [SerializeField] private ScrollRect relicScrollRect;
    [SerializeField] private Button cancelBtn;
    [SerializeField] private ScrollUnrollAnimator unrollAnimator;
    
    [Header("탭 색상 설정")]
    [SerializeField] private CanvasGroup deckCanvasGroup;
    [SerializeField] private CanvasGroup relicCanvasGroup;
    /// <summary>
    /// Alpha given to the tab that is not selected; the selected tab gets 1.
    /// </summary>
    [SerializeField] private float deselectedTabColor = 0.5f;
    
    [Header("카테고리(아이템 종류) 레이아웃 순서")]
    [SerializeField] private RectTransform handle;
    [SerializeField] private RectTransform deckTab;
    [SerializeField] private RectTransform relicTab;
    [SerializeField] private Button deckTabBtn;
    [SerializeField] private Button relicTabBtn;
    [SerializeField] private Text dynamicCategoryTxt;
    
    [Header("카테고리(등급) 버튼")]
    [SerializeField] private Button allBtn;
    [SerializeField] private Button basicBtn;
    [SerializeField] private Button commonBtn;
    [SerializeField] private Button uncommonBtn;
    [SerializeField] private Button rareBtn;
    [SerializeField] private Button dynamicCategoryBtn;
    [SerializeField] private List<CategoryButtonHover> categoryButtons;
    
    [Header("패널 애니메이션")]
    [SerializeField] private float panelMoveDuration = 0.5f;
    /// <summary>
    /// Added to the resting Y to get the start position: with a resting Y of 0 and the default of
    /// -1080, the panel starts at -1080 and slides up to 0.
    /// </summary>
    [SerializeField] private float panelMoveOffsetY = -1080f;
    [SerializeField] private Ease panelMoveEase = Ease.OutCubic;
    /// <summary>
    /// Kept so a later open or close can kill a slide that is still running.
    /// </summary>
    private Sequence openSequence;
    
    /// <summary>
    /// Pools of item views, reused by index across filters; they grow when a list is longer and
    /// never shrink.
    /// </summary>
    private List<UICodexDeckItem> spawnedDeckItems = new List<UICodexDeckItem>();
    private List<UICodexRelicItem> spawnedRelicItems = new List<UICodexRelicItem>();
    
    /// <summary>
    /// Rebuilt on every open and sorted by rarity; a filter with no rarity shows these lists
    /// directly.
    /// </summary>
    private List<CodexDisplayData> allDeckData = new List<CodexDisplayData>();
    private List<CodexDisplayData> allRelicData = new List<CodexDisplayData>();
    
    /// <summary>
    /// Set by whichever of Start or OpenPanel runs first, so button listeners are added only once.
    /// Adding them twice would run each filter and its sound twice per click.
    /// </summary>
    private bool _isInitialized;
    [SerializeField] RectTransform codexPanelRect;
    /// <summary>
    /// Resting Y of the panel, read once in Awake, so the panel must be at its final position in
    /// the scene at that point.
    /// </summary>
    private float panelFinalY;
    
    /// <summary>
    /// 1. 초기화: 에디터에 배치된 프리팹들을 수집하고 UI를 숨깁니다.
    /// </summary>
    
    private void Awake()
    {
        
        // The list overload fills spawnedDeckItems with every item under the parent, inactive ones
        // included, making the pre-placed items the start of the pool.
        decksParent.GetComponentsInChildren<UICodexDeckItem>(true, spawnedDeckItems);
        foreach (var item in spawnedDeckItems)
        {
            item.gameObject.SetActive(false);
        }
        
        relicsParent.GetComponentsInChildren<UICodexRelicItem>(true, spawnedRelicItems);
        foreach (var item in spawnedRelicItems)
        {
            item.gameObject.SetActive(false);
        }
        
        if (codexPanelRect != null)
        {
            // Without a panel rect this keeps its default of 0, and the open slide then targets Y
            // 0.
            this.panelFinalY = this.codexPanelRect.anchoredPosition.y;
        }
    }
    
    private void Start()
    {
        // OpenPanel may already have wired the buttons before Start runs.
        if (_isInitialized == true)
        {
            return;
        }
        InitializeButtons();
        _isInitialized = true;
    }
    
    /// <summary>
    /// 도감 패널이 켜질 때 모든 데이터를 로드하고 기본 상태(덱 탭)를 표시합니다.
    /// </summary>
    public void OpenPanel()
    {
        // Same once-only guard as in Start, for when the panel is opened before Start has run.
        switch (_isInitialized)
        {
            case false:
                InitializeButtons();
                _isInitialized = true;
                break;
        }
        
        // Raised before any content is built, so subscribers hear of the open before the slide
        // begins.
        UIPanelEventsController.RaisePanelOpened();
        // Data is rebuilt on every open, so unlocks saved since the last open show up.
        InitializeAllData();
        ShowDeckTab();
        
        AudioController.PlaySound(AudioController.Sounds.uiSwish);
        // Killing the old sequence stops a still-running slide and its unroll callback from
        // competing with the new one.
        this.openSequence?.Kill();
        // Moves the panel to its offset start position before it is activated, so it does not
        // appear at its resting spot for a frame.
        this.codexPanelRect.anchoredPosition 
            = new Vector2(this.codexPanelRect.anchoredPosition.x, this.panelFinalY + this.panelMoveOffsetY);
        codexPanel.SetActive(true);
        this.openSequence = DOTween.Sequence();
        // Runs on unscaled time, so the slide still plays while Time.timeScale is 0.
        this.openSequence.SetUpdate(true);
        
        this.openSequence.Append(
            this.codexPanelRect
                .DOAnchorPosY(this.panelFinalY, this.panelMoveDuration)
                .SetEase(this.panelMoveEase));
        // The scroll unrolls only after the slide has finished, since callbacks appended to a
        // sequence run after the earlier steps.
        this.openSequence.AppendCallback(() =>
        {
            this.unrollAnimator.Open();
        });
        this.openSequence.Play();
    }
    
    public void ClosePanel()
    {
        // Killing the sequence here also drops a pending unroll callback, so a fast close does not
        // unroll a hidden panel.
        this.openSequence?.Kill();
        UIPanelEventsController.RaisePanelClosed();
        codexPanel.SetActive(false);
    }
    /// <summary>
    /// 카테고리 버튼들의 OnClick 이벤트를 코드로 연결합니다.
    /// </summary>
    private void InitializeButtons()
    {

        // "전체" 버튼 (rarity가 null) listener 추가
        allBtn.onClick.AddListener(() => OnCategoryButtonClick(null, allBtn));

        // 각 등급별 버튼 listener 추가
        basicBtn.onClick.AddListener(() => OnCategoryButtonClick(eObjectRarity.Basic, basicBtn));
        commonBtn.onClick.AddListener(() => OnCategoryButtonClick(eObjectRarity.Common, commonBtn));
        uncommonBtn.onClick.AddListener(() => OnCategoryButtonClick(eObjectRarity.Uncommon, uncommonBtn));
        rareBtn.onClick.AddListener(() => OnCategoryButtonClick(eObjectRarity.Rare, rareBtn));
       
        // The dynamic category button is not wired here, because each tab replaces its listener
        // with that tab's own filter.
        cancelBtn.onClick.AddListener(() => ClosePanel());
        
        deckTabBtn.onClick.AddListener(ShowDeckTab);
        relicTabBtn.onClick.AddListener(ShowRelicTab);
    }
    
    /// <summary>
    /// 카테고리 버튼 클릭 시 오디오 재생, 목록 필터링 후 버튼의 시각적 상태를 변경합니다.
    /// </summary>
    /// <param name="rarity">필터링할 등급 (전체는 null)</param>
    /// <param name="clickedButton">클릭된 버튼</param>
    private void OnCategoryButtonClick(eObjectRarity? rarity, Button clickedButton)
    {
        // sound01
        AudioController.PlaySound(AudioController.Sounds.uiDoubleTap);
        
        FilterAndDisplayItems(rarity);
        UpdateCategorySelection(clickedButton.GetComponent<CategoryButtonHover>());
    }
    
    public void ShowDeckTab()
    {
        
        // sound02
        AudioController.PlaySound(AudioController.Sounds.messageOpen);
        
        // The tab being shown is fully opaque and the other is faded to deselectedTabColor.
        deckCanvasGroup.alpha = 1f; // 활성화
        relicCanvasGroup.alpha = deselectedTabColor; // 비활성화 (반투명)
        
        
        // The list is rebuilt below and the scroll is reset again there, so this only sets the
        // start position.
        deckScrollRect.verticalNormalizedPosition = 1f;
        
        // Each SetSiblingIndex shifts the other siblings, so the order of these three calls
        // matters. If these three are the only siblings, the result is relic tab, deck tab,
        // handle, and uGUI draws later siblings on top.
        handle.SetSiblingIndex(2); // 핸들을 중간에
        relicTab.SetSiblingIndex(0); // 유물 탭을 뒤로
        deckTab.SetSiblingIndex(1); // 덱 탭을 최상단에
        
        // Set before filtering below, so the deck list and deck pool are used.
        _currentTab = CodexTab.Deck;
        
        
        // 현재 덱 탭에 맞는 동적 카테고리 글씨 설정
        string cursedLocalization = LocalizationManager.GetTranslation($"CommonUI/Codex_Category_Rarity_Curse");
        dynamicCategoryTxt.text = cursedLocalization;
        
        // The same button filters Curses on this tab and Event on the relic tab; clearing first
        // stops the other tab's listener from also running.
        dynamicCategoryBtn.onClick.RemoveAllListeners();
        dynamicCategoryBtn.onClick.AddListener(() => 
        {
            // sound01
            AudioController.PlaySound(AudioController.Sounds.uiDoubleTap);
            
            FilterAndDisplayItems(eObjectRarity.Curses);
            UpdateCategorySelection(dynamicCategoryBtn.GetComponent<CategoryButtonHover>());
        });

        // Every tab switch resets to the unfiltered list and marks the all button as selected.
        FilterAndDisplayItems(null);
        UpdateCategorySelection(allBtn.GetComponent<CategoryButtonHover>());
    }
    
    public void ShowRelicTab()
    {
        // sound02
        AudioController.PlaySound(AudioController.Sounds.messageOpen);
        
        relicCanvasGroup.alpha = 1f; // 활성화
        deckCanvasGroup.alpha = deselectedTabColor; // 비활성화 (반투명)
        
        relicScrollRect.verticalNormalizedPosition = 1f;
        
        handle.SetSiblingIndex(2); // 핸들을 중간에
        relicTab.SetSiblingIndex(1); // 유물 탭을 최상단에
        deckTab.SetSiblingIndex(0); // 덱 탭을 뒤로
        
        // Set before filtering below, so the relic list and relic pool are used.
        _currentTab = CodexTab.Relic;
        
        
        // 현재 유물 탭에 맞는 동적 카테고리 글씨 설정
        string eventLocalization = LocalizationManager.GetTranslation($"CommonUI/Codex_Category_Rarity_Event");
        dynamicCategoryTxt.text = eventLocalization;
        
        // Replaces the deck tab's Curses listener with the Event filter.
        dynamicCategoryBtn.onClick.RemoveAllListeners();
        dynamicCategoryBtn.onClick.AddListener(() => 
        {
            // sound01
            AudioController.PlaySound(AudioController.Sounds.uiDoubleTap);
            
            FilterAndDisplayItems(eObjectRarity.Event);
            UpdateCategorySelection(dynamicCategoryBtn.GetComponent<CategoryButtonHover>());
        });

        FilterAndDisplayItems(null);
        UpdateCategorySelection(allBtn.GetComponent<CategoryButtonHover>());
    }
    /// <summary>
    /// GameDataManager에서 게임의 모든 덱/유물 정보를 가져오고,
    /// SlotSaveData에서 플레이어의 해금 여부를 가져와 전체 데이터 목록을 구성합니다.
    /// </summary>
    private void InitializeAllData()
    {
        // Cleared first, because the list is rebuilt on every open.
        allDeckData.Clear();
        
        List<ScrollSO> totalDeckList = new List<ScrollSO>(SingletonPass<GameDataManager>.instance.ScrollSOAllList);
        // Copying ScrollSOAllList before AddRange leaves the GameDataManager list unchanged.
        totalDeckList.AddRange(SingletonPass<GameDataManager>.instance.BaseScrollSOList);
        
        // Distinct removes scrolls that appear in both source lists, so each shows once.
        List<ScrollSO> uniqueDecks = totalDeckList.Distinct().ToList();
        Dictionary<int, bool> deckCollectionData = SingletonPass<GameDataManager>.instance.slotsaveData.deckCollection;
        
        foreach (var deck in uniqueDecks)
        {
            bool isUnlocked;
            
            // Basic scrolls count as unlocked whatever the save data holds.
            if (deck.Rarity == eObjectRarity.Basic)
            {
                isUnlocked = true;
            }
            else
            {
                // A scroll with no entry in deckCollection, or with a false entry, is shown
                // locked.
                isUnlocked = deckCollectionData.ContainsKey(deck.ID) && deckCollectionData[deck.ID];
            }
            
            allDeckData.Add(new CodexDisplayData(deck, isUnlocked));
        }

        // OrderBy sorts by the rarity enum's underlying value and is stable, so scrolls of equal
        // rarity keep their merged-list order.
        allDeckData = allDeckData.OrderBy(data => data.ItemInfo.Rarity).ToList();
        
        allRelicData.Clear();
        List<RelicSO> uniqueRelics = SingletonPass<GameDataManager>.instance.RelicSOAllList.Distinct().ToList();
       
        Dictionary<int, bool> relicCollectionData = SingletonPass<GameDataManager>.instance.slotsaveData.relicCollection;

        foreach (var relic in uniqueRelics)
        {
            // Relics have no Basic exception: only a true entry in relicCollection unlocks one.
            bool isUnlocked = relicCollectionData.ContainsKey(relic.ID) && relicCollectionData[relic.ID];
            allRelicData.Add(new CodexDisplayData(relic, isUnlocked));
        }
        
        allRelicData = allRelicData.OrderBy(data => data.ItemInfo.Rarity).ToList();
    }

    private void FilterAndDisplayItems(eObjectRarity? rarity)
    {
        // A null rarity means all items; for example Curses on the deck tab keeps only the deck
        // entries whose Rarity is Curses.
        List<CodexDisplayData> sourceData = _currentTab == CodexTab.Deck ? allDeckData : allRelicData;
        List<CodexDisplayData> filteredData;
        
        if (rarity.HasValue)
        {
            filteredData = sourceData.Where(data => data.ItemInfo.Rarity == rarity.Value).ToList();
        }
        else
        {
            // No copy is made: the full sorted list is passed straight to the display routine.
            filteredData = sourceData;
        }

        if (_currentTab == CodexTab.Deck)
        {
            UpdateDeckDisplay(filteredData);
        }
        else
        {
            UpdateRelicDisplay(filteredData);
        }
    }
    
    /// <summary>
    /// 각 카테고리 버튼의 선택 상태를 갱신합니다.
    /// </summary>
    private void UpdateCategorySelection(CategoryButtonHover selectedButton)
    {
        // Only the passed button ends up selected; if it is null or not in categoryButtons, every
        // button is deselected.
        foreach (var btn in categoryButtons)
        {
            btn.SetSelected(btn == selectedButton);
        }
    }

    private void UpdateDeckDisplay(List<CodexDisplayData> itemsToShow)
    {
        // Both pools are hidden so that only the current tab's items stay visible.
        foreach (var item in spawnedRelicItems)
        {
            item.gameObject.SetActive(false);
        }
        
        foreach (var item in spawnedDeckItems)
        {
            item.gameObject.SetActive(false);
        }

        for (int i = 0; i < itemsToShow.Count; i++)
        {
            UICodexDeckItem uiItem;
            // Views are reused by index: with 10 pooled views and 14 items, 10 are reused and 4
            // are created. Showing 3 items later activates the first 3 and leaves the other 11
            // hidden.
            if (i < spawnedDeckItems.Count)
            {
                uiItem = spawnedDeckItems[i];
            }
            else
            {
                // New views are added to the pool so later filters can reuse them.
                uiItem = Instantiate(deckItemPrefab, decksParent).GetComponent<UICodexDeckItem>();
                spawnedDeckItems.Add(uiItem);
            }

            // 1. 데이터 준비
            var rarityVisual = uiScrollVisual.GetVisualSO(itemsToShow[i].ItemInfo.Rarity);
            // The deck list holds only ScrollSO entries, so this cast yields the scroll that Setup
            // needs.
            var scrollSO = itemsToShow[i].ItemInfo as ScrollSO;

            // 2. Setup 호출 시 모든 필요한 정보 전달
            uiItem.Setup(scrollSO, itemsToShow[i].IsUnlocked, rarityVisual);
            uiItem.gameObject.SetActive(true);
        }

        // A verticalNormalizedPosition of 1 puts the list back at the top after every refill.
        deckScrollRect.verticalNormalizedPosition = 1f;
    }

    private void UpdateRelicDisplay(List<CodexDisplayData> itemsToShow)
    {
        foreach (var item in spawnedDeckItems)
        {
            item.gameObject.SetActive(false);
        }
        
        foreach (var item in spawnedRelicItems)
        {
            item.gameObject.SetActive(false);
        }

        // Same pool reuse as the deck list, with the relic pool and prefab.
        for (int i = 0; i < itemsToShow.Count; i++)
        {
            UICodexRelicItem uiItem;
            if (i < spawnedRelicItems.Count)
            {
                uiItem = spawnedRelicItems[i];
            }
            else
            {
                uiItem = Instantiate(relicItemPrefab, relicsParent).GetComponent<UICodexRelicItem>();
                spawnedRelicItems.Add(uiItem);
            }
            uiItem.Setup(itemsToShow[i]);
            uiItem.gameObject.SetActive(true);
        }

        relicScrollRect.verticalNormalizedPosition = 1f;
    }
}
