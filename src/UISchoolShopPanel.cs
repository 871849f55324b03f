/*
 * Runs the school shop scene. On load it rolls a stock of scroll and relic offers, waits for the
 * turn panel's intro sequence to finish, then fills the slot widgets and animates them in.
 * GenerateShop picks items with rarity-weighted draws that never repeat an item, and
 * CalculateAllFinalPrices derives each slot's Price from its OriginalPrice, the half-price flag,
 * any relic discount and the gold cost multiplier. Buy marks slots sold and refreshes the price
 * labels, while RecordTransaction collects purchases and removals for analytics. Relics offered
 * during the visit are tracked locally and merged into the game data's PresentedRelics only when
 * ReturnToMapScene saves and loads the map.
 */
using Map;
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Unity.VisualScripting;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static RandomEvent_Misery;

public class UISchoolShopPanel : MonoBehaviour
{
    /// <summary>
    /// After GenerateShop this holds up to three drawn scrolls plus the rare guarantee, which can
    /// itself be a relic and is then still shown in a scroll slot.
    /// </summary>
    [SerializeField] List<ShopItemSlot> scrollSlots = new(); //판매할 부적
    [SerializeField] List<ShopItemSlot> relicSlots = new(); // 판매할 유물

    [Header("아이템 리스트")]
    [SerializeField] List<ScrollSO> scrollList; //부적들
    [SerializeField] List<RelicSO> relicList; //유물들
    /// <summary>
    /// These relics reach GameDataManager.PresentedRelics only in ReturnToMapScene, so leaving the
    /// shop is what keeps them out of later shops.
    /// </summary>
    List<RelicSO> newlyPresentedRelics = new(); //새롭게 인식한 중복 금지용 임시 리스트

    [SerializeField] private UIBattleTurnPanel uiBattleTurnPanel;
    [SerializeField] RelicInventory relicInventory;
    [SerializeField] private UIDeckListPanel deckListPanel;
    [SerializeField] private UIResultDeckListPanel uiResultDeckPanel;
    [SerializeField] private UIScrollVisual scrollVisual;

    [Header("부적 슬롯 부모")]
    [SerializeField] Transform scrollSlotParent;
    [Header("유물 슬롯 부모")]
    [SerializeField] Transform relicSlotParent;

    [Header("UI")]
    [SerializeField] GameObject slotPrefab; //상품 슬롯 Prefab
    [SerializeField] UIShopRemoveItemSlot removeSlotUI;
    [SerializeField] Button leaveBtn;
    [SerializeField] Text relicCountTxt;

    [Header("애니메이션")]
    [SerializeField] List<Image> bgFillImages;
    [SerializeField] float bgFillDuration = 0.5f;
    [SerializeField] float itemScaleDuration = 0.3f;
    [SerializeField] float itemScaleDelay = 0.1f;


    [SerializeField] GameObject notEnoughGoldPopup;

    /// <summary>
    /// IDs of relics already placed in an offer during this visit. PickRareGuarantee and PickRelics
    /// both exclude these IDs and add to the set, so one relic cannot fill two slots.
    /// </summary>
    HashSet<int> shownRelicIds = new(); //이미 중복 방지 조치된 유물


    //데이터 + 비용
    const int removeBaseCost = 50;
    private readonly eScene currentScene = eScene.SchoolShop;
    /// <summary>
    /// Filled only through RecordTransaction and read once, when ReturnToMapScene sends its
    /// analytics logs.
    /// </summary>
    private List<DeckData> purchasedDeckList = new(); // 금일 구매 덱 저장용 데이터
    private List<RelicSO> purchasedRelicList = new(); // 금일 구매 유물 저장용 데이터
    /// <summary>
    /// Holds only the most recent removal, because a later Remove event overwrites it.
    /// </summary>
    private DeckData removeDeck = null; // 지운 덱 저장용 데이터

    /// <summary>
    /// Per-rarity weights for scroll draws. GetWeightedRandom applies them to each item, not to
    /// each rarity as a whole.
    /// </summary>
    readonly Dictionary<eObjectRarity, float> scrollProb = new()
    {
        { eObjectRarity.Common, 0.45f },
        { eObjectRarity.Uncommon, 0.40f },
        { eObjectRarity.Rare, 0.15f }
    };

    /// <summary>
    /// Inclusive price ranges, with x as the minimum and y as the maximum, because GetPrice adds
    /// one to y before calling the exclusive integer Random.Range.
    /// </summary>
    readonly Dictionary<eObjectRarity, Vector2Int> scrollPrice = new()
    {
        { eObjectRarity.Common, new Vector2Int(60, 72) },
        { eObjectRarity.Uncommon, new Vector2Int(89, 122) },
        { eObjectRarity.Rare, new Vector2Int(176, 225) }
    };

    readonly Dictionary<eObjectRarity, float> relicProb = new()
    {
        { eObjectRarity.Common, 0.55f },
        { eObjectRarity.Uncommon, 0.40f },
        { eObjectRarity.Rare, 0.05f }
    };

    readonly Dictionary<eObjectRarity, Vector2Int> relicPrice = new()
    {
        { eObjectRarity.Common, new Vector2Int(100,107) },
        { eObjectRarity.Uncommon, new Vector2Int(151, 160) },
        { eObjectRarity.Rare, new Vector2Int(182,195) }
    };

    public UIDeckListPanel DeckListPanel { get { return deckListPanel; } }
    public RelicInventory RelicInventory { get { return relicInventory; } }


    private void Awake()
    {
        //데이터 초기화는 Awake 단계로
        scrollList = SingletonPass<GameDataManager>.instance.ScrollSOList;
        relicList = SingletonPass<GameDataManager>.instance.RelicSOList;


        // Completion of the turn panel drives the shop reveal, so no offers are shown until
        // OnTurnSequenceCompleted fires.
        leaveBtn.onClick.AddListener(ReturnToMapScene);
        //애니메이션 이벤트 수신을 위한 위임 추가
        uiBattleTurnPanel.onTurnSequenceComplete.AddListener(OnTurnSequenceCompleted);

        //아이템 업장이 완료될 때까지 UI 비활성화
        foreach (Image img in bgFillImages)
            img.fillAmount = 0f;

        // Slots start at zero scale so that the scale-to-one tweens in AnimateOpen grow them from
        // nothing.
        foreach (Transform child in scrollSlotParent)
        {
            child.localScale = Vector3.zero;
        }
        foreach (Transform child in relicSlotParent)
        {
            child.localScale = Vector3.zero;
        }
        removeSlotUI.transform.localScale = Vector3.zero;
    }

    private void Start()
    {
        //아래는 유물 매니저의 유물 상점용 초기화
        relicInventory.RelicMgr.SetupForShop();
        
        // SetupForShop runs first because GenerateShop asks the relic manager for discount and
        // multiplier values. The stock is rolled here, well before ShowScrolls and ShowRelics read
        // it.
        GenerateShop();

        StartCoroutine(ShowTurnPanel());

        AudioController.ReleaseMusic();
        AudioController.PlayMusic(AudioController.Music.schoolShopMusic, 1f);
    }

    IEnumerator ShowTurnPanel()
    {
        // A short delay before the turn panel opens. The shop contents appear only after its
        // sequence completes.
        yield return new WaitForSeconds(0.3f);
        uiBattleTurnPanel.OpenTurnPanel();
    }

    private void OnTurnSequenceCompleted()
    {
        // Shop-visit relic effects run before the slots are shown.
        TriggerShopVisitRelicEffects();
        OpenShopUI();
    }

    public void OpenShopUI()
    {
        ShowScrolls(scrollSlots);
        ShowRelics(relicSlots);
        AnimateOpen();
    }

    private void TriggerShopVisitRelicEffects()
    {
        //RelicMgr에 상점 관련 효과가 없으므로,
        //OnShopVisit 트리거만 전달해서 내부에서 구현되지 않은 효과는 무시되도록 함
        RelicManager relicMgr = relicInventory.RelicMgr;
        relicMgr.Trigger(RelicEffectTrigger.OnShopVisit, null);

        //결정화: 상점에서 설정된 체력 퍼센트에 맞게 최대 체력에 비례하여 회복
        InfoUIEventDispatcher.NotifyHpChanged();
    }

    

    // 상점 자체적으로 사용하는 UI Open animation
    void AnimateOpen()
    {
        Sequence seq = DOTween.Sequence();

        // 배경 이미지 fillamount 점진적 증가
        foreach (Image img in bgFillImages)
        {
            // Join starts every fill at time zero, so all backgrounds fill together over
            // bgFillDuration.
            seq.Join(
                img.DOFillAmount(1f, bgFillDuration)
                .SetEase(Ease.Linear)
            );
        }

        //부적 슬롯 애니메이션
        var index = 0;
        // Scroll and relic slots are both inserted at itemScaleDelay * i, so the two rows pop in
        // side by side. index counts every child of both parents, inactive ones included, to place
        // the remove slot last. For example, with four scroll children, three relic children and a
        // 0.1 delay, the remove slot starts at 0.7 s.
        for (int i = 0; i < scrollSlotParent.childCount; i++)
        {
            RectTransform itemSlot = scrollSlotParent.GetChild(i).GetComponent<RectTransform>();

            seq.Insert(
            itemScaleDelay * i,
            itemSlot.DOScale(Vector3.one, itemScaleDuration)
            .SetEase(Ease.OutBack)
            );

            ++index;
        }

        //유물 슬롯 애니메이션
        for (int i = 0; i < relicSlotParent.childCount; i ++)
        {
            RectTransform itemSlot = relicSlotParent.GetChild(i).GetComponent<RectTransform> ();

            seq.Insert(
            itemScaleDelay * i,
            itemSlot.DOScale(Vector3.one, itemScaleDuration)
            .SetEase(Ease.OutBack)
            );

            ++index;
        }


        //회춘 부적 슬롯 애니메이션
        RectTransform removeSlot = removeSlotUI.GetComponent<RectTransform>();
        seq.Insert
        (
            itemScaleDelay * index,
            removeSlot.DOScale(Vector3.one, itemScaleDuration)
            .SetEase(Ease.OutBack)
        );

        seq.Play();
    }

    void ShowScrolls(List<ShopItemSlot> slots)
    {
        // Every child of the parent is visited. Children beyond the offer count are hidden, so the
        // layout can hold more slots than are stocked, and each visible slot gets the visual for
        // its item's rarity.
        int count = scrollSlotParent.childCount;
        for (int i = 0; i < count; i++)
        {
            var itemSlot = scrollSlotParent.GetChild(i).gameObject;
            var slot = itemSlot.GetComponent<UIShopItemSlot>();            

            if (i < slots.Count)
            {
                itemSlot.SetActive(true);
                ScrollVisualSO visualSO = scrollVisual.GetVisualSO(slots[i].Item.Rarity);
                slot.Setup(slots[i], this, visualSO);
            }
            else
                itemSlot.SetActive(false);
        }
    }

    void ShowRelics(List<ShopItemSlot> slots)
    {
        int count = relicSlotParent.childCount;
        for (int i = 0; i < count; i++)
        {
            var itemSlot = relicSlotParent.GetChild(i).gameObject;
            var slot = itemSlot.GetComponent<UIShopItemSlot>();

            if (i < slots.Count)
            {
                itemSlot.SetActive(true);
                // Relic slots use the same rarity lookup on scrollVisual as the scroll slots do.
                ScrollVisualSO visualSO = scrollVisual.GetVisualSO(slots[i].Item.Rarity);
                slot.Setup(slots[i], this, visualSO);
            }
            else
                itemSlot.SetActive(false);
        }


        //재화 부적(삭제) 슬롯 설정
        SetupRemoveSlotUI();
        // The remove slot is shown after SetupRemoveSlotUI has priced it from the current
        // RemoveUseCount, and it is rebuilt on every open.
        removeSlotUI.gameObject.SetActive(true);
    }



    public void GenerateShop()
    {
        //이전 행동과 겹치는 것을 방지하기 위해 이전 데이터 초기화
        scrollSlots.Clear();
        relicSlots.Clear();


        // The order matters here. The discount is applied before the rare guarantee is added, so
        // only a drawn scroll can be half price. The guarantee is picked before PickRelics, so any
        // relic it takes is already in shownRelicIds and cannot be drawn again.
        scrollSlots.AddRange(PickScrolls(3));
        ApplyDiscount();
        scrollSlots.Add(PickRareGuarantee());

        relicSlots.AddRange(PickRelics(3));

        // Prices are finalised last, once every slot carries its OriginalPrice and discount flag.
        CalculateAllFinalPrices();
    }

    /// <summary>
    /// Moves the weight of each rarity that has no candidate onto another rarity, so draws are not
    /// wasted on empty tiers. For example, with relicProb and no rare candidates, Rare's 0.05 goes
    /// to Uncommon, giving Common 0.55, Uncommon 0.45 and Rare 0. A missing Uncommon splits its
    /// weight evenly between Common and Rare.
    /// </summary>
    Dictionary<eObjectRarity, float> AdjustProbabilities(Dictionary<eObjectRarity, float> baseProb, List<IItemData> candidates)
    {
        //후보군 등급별 수량 체크
        var counts = candidates.GroupBy(i => i.Rarity)
        .ToDictionary(g => g.Key, g => g.Count());

        // The method works on a copy, so the readonly base tables stay the same between calls.
        var adjusted = new Dictionary<eObjectRarity, float>(baseProb);

        foreach (var rarity in baseProb.Keys.ToList())
        {
            if (!counts.ContainsKey(rarity) || counts[rarity] == 0)
            {
                float lost = adjusted[rarity];
                adjusted[rarity] = 0;

                switch (rarity)
                {
                    case eObjectRarity.Common:
                        adjusted[eObjectRarity.Uncommon] += lost;
                        break;
                    case eObjectRarity.Uncommon:
                        adjusted[eObjectRarity.Common] += lost * 0.5f;
                        adjusted[eObjectRarity.Rare] += lost * 0.5f;
                        break;
                    case eObjectRarity.Rare:
                        adjusted[eObjectRarity.Uncommon] += lost;
                        break;
                }
            }
        }

        return adjusted;
    }

    List<ShopItemSlot> PickScrolls(int count)
    {
        // Scrolls are drawn from the full list on every visit. Only relics are filtered against
        // earlier offers and ownership.
        return PickItems(scrollList.Cast<IItemData>().ToList(), count, scrollProb, scrollPrice, ShopItemSlot.SlotKind.Scroll);
    }

    List<ShopItemSlot> PickRelics(int count)
    {
        List<RelicSO> allRelics = SingletonPass<GameDataManager>.instance.RelicSOList;
        List<RelicSO> presented = SingletonPass<GameDataManager>.instance.PresentedRelics;
        List<RelicSO> owned = SingletonPass<GameDataManager>.instance.OwnedRelics;

        //유물은 중복되지 않아야 하니까, 이전 행동에 병합된 플레이어 유물 리스트도 후보군에서 제거해야 됨
        var candidates = allRelics
        .Where(r => !shownRelicIds.Contains(r.ID))
        .Where(r => !presented.Contains(r))
        .Where(r => !owned.Contains(r))
        .Cast<IItemData>()
        .ToList();

        var adjustedProb = AdjustProbabilities(relicProb, candidates);
        var results = PickItems(candidates, count, adjustedProb, relicPrice, ShopItemSlot.SlotKind.Relic);

        //이미 나온 유물로 기록
        foreach (var slot in results)
        {
            // Each picked relic is recorded by ID for this visit and also in the list that is
            // merged into game data on leaving.
            shownRelicIds.Add(slot.Item.Id);
            newlyPresentedRelics.Add((RelicSO)slot.Item);
        }

        return results;
    }

    ShopItemSlot PickRareGuarantee()
    {
        List<RelicSO> owned = SingletonPass<GameDataManager>.instance.OwnedRelics;
        // The scroll candidates are all rare scrolls, regardless of history. The relic candidates
        // leave out any relic already shown, presented or owned.
        List<IItemData> scrollCandidates = scrollList.Where(s => s.Rarity == eObjectRarity.Rare).Cast<IItemData>().ToList();

        // owned 유물은 덮어쓰게 될 수 있으니까, 이전 행동에 병합된 플레이어 유물 리스트도 고려해서 후보군에서 제거
        List<IItemData> relicCandidates = SingletonPass<GameDataManager>.instance.RelicSOList
        .Where(r => r.Rarity == eObjectRarity.Rare && !shownRelicIds.Contains(r.ID) && !SingletonPass<GameDataManager>.instance.PresentedRelics.Contains(r) && !owned.Contains(r)).Cast<IItemData>().ToList();

        // A relic is chosen only if a rare relic is available and a coin flip passes; otherwise a
        // rare scroll fills the slot. The price then comes from the table for the chosen kind: 182
        // to 195 for a rare relic, 176 to 225 for a rare scroll.
        bool isRelic = relicCandidates.Count > 0 && UnityEngine.Random.value > 0.5f;
        List<IItemData> choice = isRelic ? relicCandidates : scrollCandidates;

        IItemData item = choice[UnityEngine.Random.Range(0, choice.Count)];
        //유물이면 가격 책정을 유물 기준으로, 부적이면 부적 기준으로 책정
        int price = isRelic ? GetPrice(item.Rarity, relicPrice) : GetPrice(item.Rarity, scrollPrice);

        if (isRelic)
        {
            shownRelicIds.Add(item.Id);
            newlyPresentedRelics.Add((RelicSO)item);
        }

        var slotType = isRelic ? ShopItemSlot.SlotKind.Relic : ShopItemSlot.SlotKind.Scroll;

        // isRare marks the guaranteed slot. It never receives the half-price flag, because it is
        // added after ApplyDiscount has run.
        return new ShopItemSlot
            (
            kind: slotType,
            item: item,
            price: price,
            isRare: true
            );
    }
    //비용 지출 계산 정보를 상점 슬롯에 삽입
    List<ShopItemSlot> PickItems(List<IItemData> pool, int count, Dictionary<eObjectRarity, float> prob, Dictionary<eObjectRarity, Vector2Int> priceTable, ShopItemSlot.SlotKind kind)
    {
        List<ShopItemSlot> result = new();
        // Only rarities with a positive adjusted weight keep their items in the candidate list.
        var adjustedProb = AdjustProbabilities(prob, pool);
        //등급별 획득 확률
        List<IItemData> candidates = pool.Where(i => adjustedProb.ContainsKey(i.Rarity) && adjustedProb[i.Rarity] > 0).ToList();
        //총 상품 수
        for (int i = 0; i < count && candidates.Count > 0; i++)
        {
            IItemData item = GetWeightedRandom(candidates, adjustedProb);
            candidates.Remove(item);

            int price = GetPrice(item.Rarity, priceTable);
            result.Add(new ShopItemSlot(kind, item, price));
        }
        return result;
    }

    IItemData GetWeightedRandom(List<IItemData> pool, Dictionary<eObjectRarity, float> weights)
    {
        // The sum runs over items, so a rarity's real chance grows with how many items it has. For
        // example, with two Common scrolls at 0.45 each and one Rare at 0.15, the total is 1.05
        // and the Rare is picked about 14% of the time.
        float total = pool.Sum(i => weights[i.Rarity]);
        float rand = UnityEngine.Random.Range(0f, total);
        float cumulative = 0f;
        foreach (var item in pool)
        {
            cumulative += weights[item.Rarity];
            // rand can equal total because the float Random.Range includes its maximum. The Last
            // fallback covers rounding cases where cumulative ends just under total.
            if (rand <= cumulative) return item;
        }

        return pool.Last();
    }

    int GetPrice(eObjectRarity rarity, Dictionary<eObjectRarity, Vector2Int> priceTable)
    {
        Vector2Int range = priceTable[rarity];
        // The integer overload excludes its maximum, so the +1 makes y reachable; Common scrolls
        // therefore cost 60 to 72.
        return UnityEngine.Random.Range(range.x, range.y + 1);
    }

    //부적만 할인가능하게 하기 위해 함수 분리
    void ApplyDiscount()
    {
        // When called from GenerateShop, the list holds only the drawn scrolls, so at most one of
        // them gets the flag.
        var scrollOnly = scrollSlots.Where(s => s.Kind == ShopItemSlot.SlotKind.Scroll).ToList();
        if (scrollOnly.Count == 0) return;
        int randomIndex = UnityEngine.Random.Range(0, scrollOnly.Count);
        // The flag alone changes no price. CalculateAllFinalPrices is what halves it.
        scrollOnly[randomIndex].IsDiscounted = true;
    }

    void CalculateAllFinalPrices()
    {
        //유물 효과 추출하여 재계산 수행
        ShopDiscountEffect effect = relicInventory.RelicMgr.GetRelic<ShopDiscountEffect>();

        // Without a ShopDiscountEffect relic, the rate is zero and the relic discount step is
        // skipped.
        float discountRate = effect?.DiscountRate ?? 0f;

        int goldCostMultiplier = RelicInventory.RelicMgr.GetGoldCostMultiplier();

        //삭제 슬롯은 개수 제한이 있으니까, 일단 현재 판매 슬롯에만 할인 적용하도록.
        foreach (var slot in scrollSlots.Concat(relicSlots))
        {
            // Each run starts from OriginalPrice, so recalculating after a discount relic is
            // bought does not stack earlier reductions. For example, an original price of 70
            // becomes 35 with the half-price flag, 28 with a 0.2 discount rate, and stays 28 with
            // a multiplier of 1.
            float finalPrice = slot.OriginalPrice;

            // 일반 할인이 먼저 적용되고, 블랙 카드 ly/태블릿이 그 다음 적용됨
            if (slot.IsDiscounted)
                finalPrice *= 0.5f;


            //"외부 권력", 블랙 카드 관련 유물 효과
            if (discountRate > 0f)
            {
                finalPrice *= (1f - discountRate);
            }

            finalPrice *= goldCostMultiplier;

            // Rounding happens once, after every factor has been applied.
            slot.Price = Mathf.RoundToInt(finalPrice);
        }
    }

    public void Buy(ShopItemSlot slot)
    {
        // Sold-out slots are ignored, so repeated clicks do nothing.
        if (slot.IsSoldOut) return;
        IItemData item = slot.Item;

        //이벤트 처리용, 현재 판매중 아이템이 소실
        if (slot.Kind == ShopItemSlot.SlotKind.Scroll)
        {
            deckListPanel.RefreshDeckCount();
        }
        else if (slot.Kind == ShopItemSlot.SlotKind.Remove)
        {
            // Each removal raises the count that SetupRemoveSlotUI uses the next time it prices
            // the remove slot.
            SingletonPass<GameDataManager>.instance.IncreaseRemoveUseCount();
            deckListPanel.RefreshDeckCount();
        }
        else if (slot.Kind == ShopItemSlot.SlotKind.Relic)
        {
            int curOwnedRelicCount = SingletonPass<GameDataManager>.instance.OwnedRelics.Count;
            // This reads OwnedRelics as it stands at call time, so the label includes the bought
            // relic only if it was added before Buy runs.
            relicCountTxt.text = curOwnedRelicCount.ToString();
        }
        slot.IsSoldOut = true;

        //할인 유물을 구매했을 때는 상점 내 모든 아이템의 가격을 재계산
        if (item is RelicSO relicSO)
        {
            if (relicSO.Effect is ShopDiscountEffect)
            {
                Debug.Log("할인 유물 구매! 나머지 상품 가격을 재계산");
                CalculateAllFinalPrices();
            }
        }
            // Labels are refreshed after every purchase, not only after a discount relic, because
            // price changes are not pushed to the slot widgets.
            RefreshAllSlotPrices();
    }


    //소모성 삭제 부적(홍문신) 슬롯 설정
    void SetupRemoveSlotUI()
    {
        //기본 비용 N g(사용할 때마다 +30 g 누적)
        var useCount = SingletonPass<GameDataManager>.instance.RemoveUseCount;
        // The removal cost grows by 30 for each past use and is then scaled by the gold
        // multiplier. For example, with two past uses and a multiplier of 2 it is (50 + 60) * 2 =
        // 220. No shop discount applies here.
        int baseRemoveScrollCost = removeBaseCost + useCount * 30;
        int goldCostMultiplier = relicInventory.RelicMgr.GetGoldCostMultiplier();

        baseRemoveScrollCost *= goldCostMultiplier;

        // A remove slot carries no item, only a cost.
        ShopItemSlot slotData = new ShopItemSlot(ShopItemSlot.SlotKind.Remove, null, baseRemoveScrollCost);

        removeSlotUI.Setup(slotData, this, uiResultDeckPanel);

    }

    //가격 변경 사항이 반영되지 않아서 따로 처리
    public void RefreshAllSlotPrices()
    {
        // Sold-out slots are skipped and keep their last label.
        foreach (Transform child in scrollSlotParent)
        {
            UIShopItemSlot slot = child.GetComponent<UIShopItemSlot>();
            if (slot != null && slot.SlotData != null && slot.SlotData.IsSoldOut == false)
            {
                slot.RefreshPriceUI();
            }
        }

        foreach (Transform child in relicSlotParent)
        {
            UIShopItemSlot slot = child.GetComponent<UIShopItemSlot>();
            if (slot != null && slot.SlotData != null && slot.SlotData.IsSoldOut == false)
            {
                slot.RefreshPriceUI();
            }
        }

        //삭제 부적 슬롯도 갱신
        UIShopRemoveItemSlot removeSlot = removeSlotUI.GetComponent<UIShopRemoveItemSlot>();
        if (removeSlot != null && removeSlot.SlotData != null && removeSlot.SlotData.IsSoldOut == false)
            removeSlot.RefreshPriceUI();
    }

    public void RefreshRelicUI(RuntimeRelic relic)
    {
        //기존 유물 목록 Open 전부 갱신
        relicInventory.AddNewRelic(relic);
    }

    /// <summary>
    /// Sorts a transaction by runtime type. On a buy, DeckData and RelicSO items go to their own
    /// lists and any other type is ignored; on a removal, only a DeckData is kept.
    /// </summary>
    public void RecordTransaction<T>(T item, eItemEvent itemEvent)
    {
        if (itemEvent == eItemEvent.Buy)
        {
            DeckData boughtDeckItem = item as DeckData;
            if (boughtDeckItem != null)
            {
                purchasedDeckList.Add(boughtDeckItem);
            }
            else
            {
                RelicSO boughtRelicItem = item as RelicSO;
                if (boughtRelicItem != null)
                    purchasedRelicList.Add(boughtRelicItem);
            }               
        }
        else if (itemEvent == eItemEvent.Remove)
        {
            DeckData removeDeckItem = item as DeckData;
            if (removeDeckItem != null)
            {
                removeDeck = removeDeckItem;
            }
        }
    }

    public void HandleSpecialRelicPurchase(GainAndUpgradeScrollsEffect effect, RelicSO relicSO)
    {
        //1. 일단 유물 목록 업데이트
        relicInventory.RelicMgr.AcquireRelic(relicSO);

        //2. 업그레이드할 덱 생성(무작위 덱으로)
        List<DeckData> newDeckList = new();
        List<ScrollSO> scrollSOList = SingletonPass<GameDataManager>.instance.ScrollSOList;

        // Each gained scroll is drawn independently from the full scroll list, so duplicates are
        // possible.
        for (int i = 0; i < effect.ScrollsToGain; i++)
        {
            ScrollSO newScrollSO = scrollSOList[UnityEngine.Random.Range(0, scrollSOList.Count)];
            DeckData newDeck = SingletonPass<GameDataManager>.instance.AddDeck(newScrollSO);
            newDeckList.Add(newDeck);
        }
        // 덱 수 갱신
        deckListPanel.RefreshDeckCount();

        //3. 신규 덱 포함하여 모두 업그레이드
        List<DeckData> upgradeCandidates = SingletonPass<GameDataManager>.instance.PlayerDeck.DeckList
        .Where(deck => deck.CanUpgrade)
        .OrderBy(x => UnityEngine.Random.value)
        .Take(effect.ScrollsToUpgrade)
        .ToList();

        // The upgrade candidates come from the whole deck, new decks included, shuffled by a
        // random sort key and cut to ScrollsToUpgrade. If fewer decks can upgrade, all of them are
        // upgraded.
        foreach (var deck in upgradeCandidates)
        {
            deck.Upgrade();
        }

        // Union drops repeats, so a new deck that was also upgraded is shown only once.
        List<DeckData> resultDeckList = newDeckList.Union<DeckData>(upgradeCandidates).ToList();

        uiResultDeckPanel.ShowSpecialSequence(resultDeckList, () => { uiResultDeckPanel.Hide();});
    }

    public void ReturnToMapScene()
    {
        GameDataManager gameDataMgrInst = SingletonPass<GameDataManager>.instance;

        //임시 리스트를 실제 리스트로 병합
        foreach (RelicSO relic in newlyPresentedRelics)
        {
            // The Contains check stops relics that are already recorded from being added twice.
            // Clearing the list afterwards keeps a second call from adding them again.
            if (!gameDataMgrInst.PresentedRelics.Contains(relic))
            {
                gameDataMgrInst.PresentedRelics.Add(relic);
            }
        }
        newlyPresentedRelics.Clear();

        // Progress is saved before the analytics logs are sent and the scene changes.
        gameDataMgrInst.SetSaveDeckData();
        gameDataMgrInst.SaveStageProgressData();
        gameDataMgrInst.SavePlayerStat();

        Map.NodeType currentNode = gameDataMgrInst.currentNode;

        //분석 보고서에서 보낼 로그 갱신 데이터
        purchasedDeckList.ForEach
        (
            deck =>
            {
                SingletonPass<UGSAnalyticsManager>.instance.RecordLog_DeckEvent(deck, eItemEvent.Buy, currentNode, currentScene);
            }
        );
        purchasedRelicList.ForEach
        (
            relic =>
            {
                SingletonPass<UGSAnalyticsManager>.instance.RecordLog_RelicEvent(relic, eItemEvent.Buy, currentNode, currentScene);
            }
        );

        // At most one removal is logged, because removeDeck holds a single deck.
        if (removeDeck != null)
        {
            SingletonPass<UGSAnalyticsManager>.instance.RecordLog_DeckEvent(removeDeck, eItemEvent.Remove, currentNode, currentScene);
        }

        FadeSceneManager.Instance.LoadSceneWithFade("01_Map");
    }

    public void ActivePopup(bool isActive)
    {
        notEnoughGoldPopup.SetActive(isActive);
    }
}
