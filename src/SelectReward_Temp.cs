/*
 * Runs the post-battle reward screen in two stages. On enable, it wires both button groups and
 * shows a scroll pick rolled by rarity. Taking or skipping the scroll then branches on the current
 * map node: bosses get a three-relic choice, elites get one relic granted without a skip, and
 * other nodes save and return to the map. currentRewardList and currentRewardUIItems hold
 * whichever stage is on screen, matched through each item's RewardIndex, and the exits all go
 * through SaveAndReturn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

/// <summary>
/// Scene references for one reward stage, bound in the inspector; the scroll stage and relic stage
/// each use one.
/// </summary>
[Serializable]
public class RewardUIGroup
{
    public GameObject panel;
    public Transform rewardParent;
    public GameObject rewarditemPrefab;
    public ToggleGroup toggleGroup;
    public Button getRewardBtn;
    public CanvasGroup getRewardCanvasGroup;
    public Button skipBtn;
}

public class SelectReward_Temp : MonoBehaviour
{
    [SerializeField] private BattleSystem battleSystem;
    [SerializeField] private CanvasGroup getRewardCanvasGroup;
    [SerializeField] private Text relicRewardTitleTxt;
    [Header("RewardUIGroup")]
    [SerializeField] private RewardUIGroup deckRewardUI;
    [SerializeField] private RewardUIGroup relicRewardUI;
    
    /// <summary>
    /// Read in OnEnable, so SetRewardDisplayCount must be called before the object is enabled to
    /// change the scroll count.
    /// </summary>
    private int rewardDisplayCount = 3;
    
    /// <summary>
    /// An item's RewardIndex indexes into this list, so both lists must always be filled by the
    /// same ShowRewardUI call.
    /// </summary>
    private List<RewardData> currentRewardList = new List<RewardData>();
    private List<UIRewardItem> currentRewardUIItems = new List<UIRewardItem>();
    
    private void OnEnable()
    {
        IsEliteOrBoss();
        
        SetupButtons(deckRewardUI, OnScrollRewardSelected, OnScrollRewardSkipped);
        SetupButtons(relicRewardUI, OnRelicRewardSelected, OnClickSkip);
        
        deckRewardUI.panel.SetActive(true);
        relicRewardUI.panel.SetActive(false);
        
        ShowRewardUI(deckRewardUI, PickScrolls(rewardDisplayCount));
    }
    
    public void SetRewardDisplayCount(int rewardDisplayCount)
    {
        this.rewardDisplayCount = rewardDisplayCount;
    }
    
    private bool IsEliteOrBoss()
    {
        Map.NodeType nodeType = SingletonPass<GameDataManager>.instance.currentNode;
        return nodeType == Map.NodeType.EliteEnemy || nodeType == Map.NodeType.Boss;
    }

    private void SetupButtons(RewardUIGroup uiGroup, Action onGetReward, Action onSkip)
    {
        // Listeners are cleared first so re-enabling the screen does not stack duplicate handlers.
        uiGroup.getRewardBtn.onClick.RemoveAllListeners();
        uiGroup.skipBtn.onClick.RemoveAllListeners();
        
        uiGroup.getRewardBtn.onClick.AddListener(() => onGetReward?.Invoke());
        uiGroup.skipBtn.onClick.AddListener(() => onSkip?.Invoke());
        
        // The get button stays disabled until a toggle is turned on.
        uiGroup.getRewardBtn.interactable = false;
        getRewardCanvasGroup.alpha = 1f;
    }

    private void ShowRewardUI(RewardUIGroup uiGroup, List<RewardData> rewardList)
    {
        currentRewardList = rewardList;
        // The index i passed to Setup is what later maps a chosen item back to its RewardData.
        foreach (Transform child in uiGroup.rewardParent) Destroy(child.gameObject);
        currentRewardUIItems.Clear();

        for (int i = 0; i < rewardList.Count; i++)
        {
            UIRewardItem item = Instantiate(uiGroup.rewarditemPrefab, uiGroup.rewardParent).GetComponent<UIRewardItem>();
            item.Setup(rewardList[i], i);

            // Sharing one ToggleGroup allows only one choice on at a time.
            item.Toggle.group = uiGroup.toggleGroup;
            item.Toggle.onValueChanged.AddListener(isOn => OnToggleChanged(uiGroup)); // 토글 온오프 체크
            currentRewardUIItems.Add(item);
        }

    }
    
    private void OnToggleChanged(RewardUIGroup uiGroup)
    {
        // Re-checked on every toggle change, so turning the last toggle off disables the get
        // button again.
        bool anySelected = uiGroup.toggleGroup.ActiveToggles().Any(t => t.isOn); 
        
        uiGroup.getRewardBtn.interactable = anySelected;
    }
    
    private void OnScrollRewardSelected()
    {
        // With nothing toggled on, no scroll is added, but the node branch below still runs.
        var sel = currentRewardUIItems.FirstOrDefault(x => x.Toggle.isOn);
        if (sel != null)
        {
            RewardData data = currentRewardList[sel.RewardIndex];
            SingletonPass<GameDataManager>.instance.AddDeck((ScrollSO)data.data);
        }

        deckRewardUI.panel.SetActive(false);

        if (SingletonPass<GameDataManager>.instance.currentNode == Map.NodeType.Boss)
        {
            relicRewardUI.panel.SetActive(true);
            // Bosses offer three relics chosen with toggles, like the scroll stage.
            ShowRewardUI(relicRewardUI, PickRelics(3));
        }
        else if (SingletonPass<GameDataManager>.instance.currentNode == Map.NodeType.EliteEnemy)
        {
            // Elites get a single relic; if the pool is empty, e.g. every relic is owned or
            // already presented, the screen returns to the map.
            var rewards = PickRelics(1);
            if (rewards.Count == 0)
            {
                SaveAndReturn();
                return;
            }
            
            relicRewardUI.panel.SetActive(true);
            ShowRewardUI(relicRewardUI, rewards);
            
            relicRewardUI.skipBtn.gameObject.SetActive(false); //스킵버튼 X
            relicRewardTitleTxt.text = 
                "유물을 획득했습니다";
            
            // PickRelics(1) returned a relic here, since an empty pick has already returned to
            // the map.
            var relicItem = currentRewardUIItems[0];
            
            // The lone relic can't be toggled, so the get button is enabled directly and
            // OnRelicRewardSelected takes item 0.
            relicItem.Toggle.enabled = false; 
            relicItem.Toggle.onValueChanged.RemoveAllListeners(); 

            relicRewardUI.getRewardBtn.interactable = true;
            getRewardCanvasGroup.alpha = 1f;
        }
        else
        {
            SaveAndReturn();
        }
    }
    
    private void OnRelicRewardSelected()
    {
        UIRewardItem sel = null;
        if (SingletonPass<GameDataManager>.instance.currentNode == Map.NodeType.EliteEnemy)
        {
            // Elites read the first item, because its toggle was disabled and never turned on.
            sel = currentRewardUIItems.Count > 0 ? currentRewardUIItems[0] : null;
        }
        else
        {
            sel = currentRewardUIItems.FirstOrDefault(x => x.Toggle.isOn);
        }
        
        // With no selection, the click is ignored and the screen stays open.
        if (sel == null) return;
        
        RewardData data = currentRewardList[sel.RewardIndex];
        SingletonPass<GameDataManager>.instance.AddRelic((RelicSO)data.data);
        SaveAndReturn();
    }
    
    private void OnClickSkip() => SaveAndReturn();

    private void OnScrollRewardSkipped()
    {
        // Emptying the item list makes OnScrollRewardSelected find no selection, so a skip adds no
        // scroll but still moves on to any relic stage.
        currentRewardUIItems.Clear();
        OnScrollRewardSelected();
    }

    private void SaveAndReturn()
    {
        // HP and stage progress are saved before the scene load, so the map scene starts from the
        // updated state.
        SingletonPass<GameDataManager>.instance.SavePlayerStat(battleSystem.Player.CurrentHp);
        SingletonPass<GameDataManager>.instance.SaveStageProgressData();
        FadeSceneManager.Instance.LoadSceneWithFade("01_Map");
    }
    
    /// <summary>
    /// Draws up to count distinct scrolls. One roll is tested against cumulative bands: rare, then
    /// uncommon at 0.4 wide, then cursed, then common. When a band's list is empty, the roll moves
    /// on to the next test.
    /// </summary>
    private List<RewardData> PickScrolls(int count)
    {
        var allScrolls = SingletonPass<GameDataManager>.instance.ScrollSOList;
        if (allScrolls == null || allScrolls.Count == 0) return new List<RewardData>();
        
        List<ScrollSO> commonScrolls = new List<ScrollSO>();
        List<ScrollSO> uncommonScrolls = new List<ScrollSO>();
        List<ScrollSO> rareScrolls = new List<ScrollSO>();
        
        foreach (var scrollSO in allScrolls)
        {
            switch (scrollSO.Rarity)
            {
                case eObjectRarity.Common:
                    commonScrolls.Add(scrollSO);
                    break;
                case eObjectRarity.Uncommon:
                    uncommonScrolls.Add(scrollSO);
                    break;
                case eObjectRarity.Rare:
                    rareScrolls.Add(scrollSO);
                    break;
            }
        }
        
        // The stored bonus rate is in percent and starts the rare chance below zero, e.g. a rate
        // of 20 gives -0.1 + 0.2 = 0.1, and an Enemy node adds 0.02 for 0.12.
        float rareChance      = -0.1f + SingletonPass<GameDataManager>.instance.stageProgressData.scrollRareBonusRate/100f; 
        float uncommonChance  = 0.4f;
        float cursedChance    = 0.02f;
        
        switch (SingletonPass<GameDataManager>.instance.currentNode)
        {
            case Map.NodeType.Enemy:
            case Map.NodeType.Event:
                rareChance += 0.02f;
                break;
            case Map.NodeType.EliteEnemy:
                rareChance    += 0.08f;
                break;
            case Map.NodeType.Boss:
                // For a boss, the rare band covers the whole roll, so a rare is taken whenever the
                // rare list has any.
                rareChance    = 1f;
                uncommonChance = 0f;
                cursedChance  = 0f;
                break;
        }

        // A plain enemy with no bonus gives -0.08, clamped to 0, so no rare is rolled; values
        // above 1 are cut to 1.
        rareChance = Mathf.Clamp01(rareChance);
        float commonChance = 1.0f - rareChance - uncommonChance;
        
        if (SingletonPass<GameDataManager>.instance.AbyssLevelManager.CurseDeckRewardCheck())
        {
            // Curse odds come out of the common share.
            commonChance -= cursedChance;
        }
        else
        {
            // Without the abyss curse rule, the cursed band gets no width of its own.
            cursedChance = 0f;
        }
        
        float blessingBonusChance = 0f;
        int blessingCountToday    = SingletonPass<GameDataManager>.instance.stageProgressData.currentFloor + 1;
        int SelectLevel = SingletonPass<GameDataManager>.instance.stageProgressData.selectLevel;
        
        // 축복 보상 발생 확률
        if (blessingCountToday == 2) { blessingBonusChance = 0.2f; } 
        else if (blessingCountToday == 3 || blessingCountToday == 4) { blessingBonusChance = 0.4f; }

        if (SelectLevel >= 12)
        {
            blessingBonusChance *= 0.5f;
        }
        
        List<RewardData> results = new List<RewardData>();
        HashSet<ScrollSO> pickedSet = new HashSet<ScrollSO>();

        int guard = 0;
        // The guard caps the loop at 100 draws, so with small pools or many repeats fewer than
        // count scrolls can come back.
        while (results.Count < count && guard++ < 100)
        {
            float roll = UnityEngine.Random.value;
            ScrollSO selectedScrollSO = null;
            if (roll < rareChance && rareScrolls.Count > 0)
            {
                selectedScrollSO = rareScrolls[Random.Range(0, rareScrolls.Count)];
            }
            else if (roll < rareChance + uncommonChance && uncommonScrolls.Count > 0)
            {
                selectedScrollSO = uncommonScrolls[Random.Range(0, uncommonScrolls.Count)];
            }
            else if (roll < rareChance + uncommonChance + cursedChance)
            {
                selectedScrollSO = SingletonPass<GameDataManager>.instance.CursesScrollSOList[Random.Range(0, SingletonPass<GameDataManager>.instance.CursesScrollSOList.Count)];
            }
            else if (commonScrolls.Count > 0)
            {
                selectedScrollSO = commonScrolls[Random.Range(0, commonScrolls.Count)];
            }
            else
            {
                continue;
            }

            // A scroll already in this result is rejected and the loop draws again.
            if (selectedScrollSO != null && !pickedSet.Contains(selectedScrollSO))
            {
                _ = UnityEngine.Random.value;
                
                //일반 보상
                results.Add(new RewardData
                {
                    rewardType = RewardType.Scroll,
                    data = selectedScrollSO
                });
                
                pickedSet.Add(selectedScrollSO);
                
                // A rare pick calls ResetScrollRareRate, which runs before the bonus is raised
                // below.
                if (selectedScrollSO.Rarity == eObjectRarity.Rare)
                {
                    SingletonPass<GameDataManager>.instance.ResetScrollRareRate();
                }
            }
        }
        
        // Each call raises the stored bonus by count percentage points, e.g. 3 after a
        // three-choice pick, widening the next rare band by 0.03.
        SingletonPass<GameDataManager>.instance.stageProgressData.scrollRareBonusRate += count;
        
        return results;
    }

    /// <summary>
    /// Draws up to count distinct relics that are neither owned nor presented before. Only elite
    /// and boss nodes have odds; any other node gets an empty list.
    /// </summary>
    private List<RewardData> PickRelics(int count)
    {
        var node   = SingletonPass<GameDataManager>.instance.currentNode;
        var all    = SingletonPass<GameDataManager>.instance.RelicSOList;
        var owned  = SingletonPass<GameDataManager>.instance.OwnedRelics;
        var picked = SingletonPass<GameDataManager>.instance.PresentedRelics;

        var excluded = new HashSet<RelicSO>(owned.Concat(picked));
        var commonList   = all.Where(r => r.Rarity == eObjectRarity.Common   && !excluded.Contains(r)).ToList();
        var uncommonList = all.Where(r => r.Rarity == eObjectRarity.Uncommon && !excluded.Contains(r)).ToList();
        var rareList     = all.Where(r => r.Rarity == eObjectRarity.Rare     && !excluded.Contains(r)).ToList();

        float pUncommon, pRare;
        switch (node)
        {
            case Map.NodeType.EliteEnemy:
                // Elite bands: a roll under 0.10 gives rare, under 0.65 uncommon, otherwise
                // common.
                pUncommon = 0.55f;
                pRare     = 0.10f;
                break;
            case Map.NodeType.Boss:
                // With both set to 1, a rare is taken while any remain; otherwise uncommon, then
                // common, is taken.
                pUncommon = 1f;
                pRare     = 1f;
                break;
            default:
                return new List<RewardData>();
        }
        
        var results = new List<RewardData>();
        int guard = 0;
        while (results.Count < count && guard++ < 100)
        { 
            float roll = Random.value;
            RelicSO selected = null;

            if (roll < pRare && rareList.Count > 0)
            {
                selected = rareList[Random.Range(0, rareList.Count)];
            }
            else if (roll < pRare + pUncommon && uncommonList.Count > 0)
            {
                selected = uncommonList[Random.Range(0, uncommonList.Count)];
            }
            else if (commonList.Count > 0)
            {
                selected = commonList[Random.Range(0, commonList.Count)];
            }
            
            // Checking the results stops one pick from offering the same relic twice.
            if (selected != null && !results.Any(r => r.data == selected))
            {
                results.Add(new RewardData
                {
                    rewardType = RewardType.Relic,
                    data = selected
                });
                
                SingletonPass<GameDataManager>.instance.PresentedRelics.Add(selected);
            }
        }
        
        return results;
    }
}
