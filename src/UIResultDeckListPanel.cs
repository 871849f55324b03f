using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using System.Collections;
/// <summary>
/// Result panel for card and relic outcomes; acquisition and upgrade slots are reused by index and
/// only grow, and ClearAllDeckIcons despawns both lists through LeanPool.
/// </summary>
public class UIResultDeckListPanel : MonoBehaviour
{
    [UnityEngine.SerializeField] RemoveDeckSlotItem[] removeSlots = new RemoveDeckSlotItem[5];
    [SerializeField] private UIScrollVisual scrollVisual;
    [SerializeField] private UIDeckItemSlot itemSlotPrefab;
    [SerializeField] private Transform container;
    [SerializeField] private GameObject panelRoot;
    private List<UIDeckItemSlot> acquisitionSlots = new List<UIDeckItemSlot>();
    private List<UIDeckItemSlot> upgradeSlots = new List<UIDeckItemSlot>();
    [Header("덱 삭제 결과용 UI")]
    [SerializeField] private RemoveDeckSlotItem removeDeckSlotItem;
    [Header("업그레이드 결과용 UI")]
    private const int MAX_UPGRADE_ALL_SLOTS = 8;
    [SerializeField] private GameObject upgradeScrollPanel;   // 스크롤 뷰 루트
    [SerializeField] private Transform upgradeRoot;       // Content 부모
    [SerializeField] Text resultInfoTxt;
    [SerializeField] Button leaveBtn;
    [SerializeField] private CanvasGroup resultCanvasGroup;

    private const float scaleDuration = 0.3f;
    private const float staggerDelay = 0.1f;

    [Header("유물 획득 결과용 UI")]
    [SerializeField] private UIBRPRelicListItem relicAcquisitionSlot; // 유물 획득 전용 슬롯
    [Header("유물로 인해 덱 획득, 강화 결과용 UI")]
    [SerializeField] Button confirmBtn;
    private System.Action onConfirmAction;

    private void Awake()
    {
        if (confirmBtn != null)
        {
            confirmBtn.gameObject.SetActive(false);
            confirmBtn.onClick.AddListener(OnConfirmButtonClicked);
        }
    }

    public void PlayUpgrade(List<DeckData> upgradedDecks, System.Action onComplete = null)
    {
        StartCoroutine(PlayUpgradeSequence(upgradedDecks, onComplete));
    }
    /// <summary>
    /// Shows each card one level lower, waits for the entry tween, then swaps in the real data so
    /// the upgrade effect plays over the old look.
    /// </summary>
    private IEnumerator PlayUpgradeSequence(List<DeckData> upgradedDecks, System.Action onComplete)
    {
        List<DeckData> preUpgradeData = new List<DeckData>();
        foreach (var post in upgradedDecks)
        {
            // 강화 레벨을 하나 낮춰서 구버전 에셋 추출
            int postLevel = Mathf.Max(0, post.UpgradeLevel - 1);
            preUpgradeData.Add(new DeckData(post.SO, postLevel));
        }

        // 1. 강화 전 카드 노출
        Show(preUpgradeData);

        // 2. 카드 등장 연출이 끝나는 시간만큼 대기
        yield return new WaitForSeconds(preUpgradeData.Count * 0.4f + 0.5f);

        // 3. 실제 데이터로 갱신 및 강화 파티클 재생
        ShowUpgradeResultInstant(upgradedDecks);

        // 팝업이 다 뜬 후 잠시 대기 후 이벤트 종료
        yield return new WaitForSeconds(0.5f);
        onComplete?.Invoke();
    }

    // 덱 획득 결과 처리
    public void Show(List<DeckData> resultDecks)
    {
        // Hides the class-level 0.3s scaleDuration, so this method alone animates at 0.4s.
        float scaleDuration = 0.4f;
        var seq = DOTween.Sequence();

        for (int i = 0; i < resultDecks.Count; i++)
        {
            UIDeckItemSlot slot;
            if(i < upgradeSlots.Count)
                slot = upgradeSlots[i];
            else 
            {
                slot = Instantiate(itemSlotPrefab, container);
                upgradeSlots.Add(slot);
            }

            slot.Setup(resultDecks[i], scrollVisual.GetVisualSO(resultDecks[i].SO.Rarity), DeckListMode.ViewOnly);
            slot.SetInteractable(false);
            slot.gameObject.SetActive(true);

            // 초기 상태: 패널을 아래로 내리고 투명하게
            RectTransform rect = slot.panelRect;
            CanvasGroup cg = slot.canvasGroup;
            // Each slot drops 150 units below its current Y and tweens to Y 0, so a slot reused
            // while it is off-position still ends at 0.
            float bottomY = rect.anchoredPosition.y;
            rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, bottomY - 150f);
            cg.alpha = 0f;

            // 시퀀스에 애니메이션 추가
            seq.Append(
                rect.DOAnchorPosY(0f, scaleDuration)
                .SetEase(Ease.OutBack)
            ).Join(
                cg.DOFade(1f, scaleDuration)
                .SetEase(Ease.Linear)
            );
        }

        panelRoot.SetActive(true);
    }

    /// <summary>
    /// ShowInstant: 전달받은 리스트를 기반으로 획득 연출(AcquisitionSlot 사용) UI를 순차 구성합니다.
    /// </summary>
    public void ShowInstant(bool isUpgrade, List<DeckData> resultDecks, System.Action onComplete = null)
    {
        panelRoot.SetActive(true);
        var seq = DOTween.Sequence();
        float perCardInterval = scaleDuration;
        int cardIndex = 0;
        foreach (var deck in resultDecks)
        {            
            // Copies the index so each callback keeps its own value instead of the loop's final
            // count.
            int localIdx = cardIndex; // 캡처
            seq.AppendInterval(perCardInterval);
            // Slots are fetched or made inside the callback, so a card's slot appears only when
            // its interval has passed.
            seq.AppendCallback(() =>
            {
                UIDeckItemSlot slot;
                if (localIdx < acquisitionSlots.Count)
                    slot = acquisitionSlots[localIdx];
                else
                {
                    slot = Instantiate(itemSlotPrefab, container);
                    acquisitionSlots.Add(slot);
                }

                slot.AnimateIn(scaleDuration);
                slot.gameObject.SetActive(true);
                slot.Setup(deck, scrollVisual.GetVisualSO(deck.SO.Rarity), DeckListMode.ViewOnly);
                slot.SetInteractable(false);
                slot.canvasGroup.alpha = 1f;
            });
            cardIndex++;
        }

        seq.OnComplete(() => onComplete?.Invoke());
    }
    /// <summary>
    /// Slots are picked now but set up in the callbacks, one every 0.3s; the total runtime is the
    /// card count times 0.3s.
    /// </summary>
    public void ShowUpgradeResultInstant(List<DeckData> upgradedDecks, System.Action onComplete = null)
    {
        panelRoot.SetActive(true);
        var seq = DOTween.Sequence();
        float perCardInterval = scaleDuration; // 카드 간 등장 간격

        int cardIndex = 0;
        foreach (var deck in upgradedDecks)
        {
            UIDeckItemSlot slot;
            if (cardIndex < upgradeSlots.Count)
                slot = upgradeSlots[cardIndex];
            else
            {
                slot = Instantiate(itemSlotPrefab, container);
                upgradeSlots.Add(slot);
            }            

            // 순차 등장 및 강화 연출
            seq.AppendInterval(perCardInterval);
            seq.AppendCallback(() =>
            {
                slot.Setup(deck, scrollVisual.GetVisualSO(deck.SO.Rarity), DeckListMode.Upgrade);
                slot.AnimateIn(scaleDuration);   // 페이드/스케일 인
                slot.ActiveOutline();          // 강화 외곽선
                slot.ShowFinalUpgradeResultText();
                slot.PlayUpgradeParticle();    // 강화 파티클
            });

            cardIndex++;
        }
        
        // 이번 강화 때 사용되지 않은 남은 슬롯들은 꺼주기
        for (int i = upgradedDecks.Count; i < upgradeSlots.Count; i++)
        {
            upgradeSlots[i].gameObject.SetActive(false);
        }

        seq.OnComplete(() => {
            onComplete?.Invoke();
        });
    }

    /// <summary>
    /// [유물 중재] 유물로 인해 덱이 강화, 획득될 때의 특수 연출 시퀀스
    /// </summary>
    public void ShowSpecialSequence(List<DeckData> resultDecks, System.Action onComplete)
    {
        panelRoot.SetActive(true);
        this.onConfirmAction = onComplete;

        if (leaveBtn != null)
            leaveBtn.gameObject.SetActive(false);
        if (confirmBtn != null)
            confirmBtn.gameObject.SetActive(true);

        // 1. 초기화: 기존 UI 슬롯들 정리
        ClearAllDeckIcons();

        var seq = DOTween.Sequence();

        // 2. 미리 정해진 모든 데이터를 한 슬롯씩 보여줍니다.
        for (int i = 0; i < resultDecks.Count; i++)
        {
            int localIdx = i;
            DeckData deck = resultDecks[i]; // 리스트에서 데이터 획득

            seq.AppendInterval(scaleDuration);            
            seq.AppendCallback(() =>
            {
                UIDeckItemSlot slot;
                if (localIdx < acquisitionSlots.Count)
                    slot = acquisitionSlots[localIdx];
                else
                {
                    slot = Instantiate(itemSlotPrefab, container);
                    acquisitionSlots.Add(slot);
                }

                slot.AnimateIn(scaleDuration);
                slot.gameObject.SetActive(true);
                ScrollVisualSO vis = scrollVisual.GetVisualSO(deck.SO.Rarity);

                if (deck.IsUpgraded)
                {
                    // 강화된 카드: 레벨업 연출 모드로 세부 셋업
                    slot.Setup(deck, vis, DeckListMode.Upgrade);
                    slot.ActiveOutline();
                    slot.ShowFinalUpgradeResultText();
                    slot.PlayUpgradeParticle();
                }
                else
                {
                    // 신규 지급 카드: 일반 획득 연출 모드
                    slot.Setup(deck, vis, DeckListMode.ViewOnly);
                }

                slot.SetInteractable(false);
                slot.canvasGroup.alpha = 1f;
            });
        }

        seq.Play();
    }

    /// <summary>
    /// The confirm callback is bound to leaveBtn only after the upgrade sequence finishes, so an
    /// early press cannot fire it.
    /// </summary>
    public void SetupForUpgradeResult(List<DeckData> resultDecks, System.Action onConfirm)
    {
        this.onConfirmAction = onConfirm;
        PlayUpgrade(resultDecks, () =>
        {
            // 강화 완료 후 버튼 활성화
            resultCanvasGroup.interactable = true;
            resultCanvasGroup.blocksRaycasts = true;
            resultCanvasGroup.DOFade(1f, 0.4f);

            // Removing all listeners first means reusing the panel never stacks older callbacks.
            leaveBtn.onClick.RemoveAllListeners();
            leaveBtn.onClick.AddListener(() => {
                onConfirmAction?.Invoke();
            });
        });
    }

    /// <summary>
    ///  [가마솥 대용량 강화] 지급된 최대 8장(8개 슬롯)에 데이터를 순차 배치하고, 즉각 강화 연출을 발동합니다.
    /// </summary>
    public void PlayUpgradeAll(List<DeckData> upgradedDecks, System.Action onComplete = null)
    {
        // 초과 데이터 방어: 강화된 덱이 8장 초과 시, 섞은 뒤 8장 무작위 선정
        List<DeckData> displayDecks = upgradedDecks;
        if (upgradedDecks.Count > MAX_UPGRADE_ALL_SLOTS)
        {
            // Shuffle is not in the shown code; it is assumed to reorder in place.
            upgradedDecks.Shuffle();
            displayDecks = upgradedDecks.Take(MAX_UPGRADE_ALL_SLOTS).ToList();
        }

        // 1. 초기화 및 스크롤 뷰 활성화
        HideAllRemoveSlots();
        panelRoot.SetActive(true);
        upgradeScrollPanel.SetActive(true);

        List<DeckData> preUpgradeDecks = new List<DeckData>();
        foreach (var deck in displayDecks)
        {
            int preLevel = Mathf.Max(0, deck.UpgradeLevel - 1);
            preUpgradeDecks.Add(new DeckData(deck.SO, preLevel));
        }

        // 2. 슬롯에 강화 '전' 데이터 즉시 배치
        ShowImmediatePlacement(preUpgradeDecks);

        // 3. 연출 타이머 시작 (Wait 후 강화 연출 파티클 발동 및 데이터 패치)
        StartCoroutine(ApplyUpgradeSimultaneously(displayDecks, onComplete));
    }

    /// <summary>
    /// [연출 헬퍼] 강화 전의 카드를 즉시 배치 (애니메이션 없이 노출)
    /// </summary>
    private void ShowImmediatePlacement(List<DeckData> resultDecks)
    {
        int i = 0;
        foreach (DeckData deck in resultDecks)
        {
            UIDeckItemSlot slot;
            if (i < upgradeSlots.Count)
            {
                slot = upgradeSlots[i];
            }
            else
            {
                // These slots go under upgradeRoot, while other paths create them under container,
                // and both share upgradeSlots.
                slot = Instantiate(itemSlotPrefab, upgradeRoot);
                upgradeSlots.Add(slot);
            }

            i++;

            // 기존 파티클 취소
            slot.DeactiveGlowParticle();

            // 이전 강화 레벨의 에셋으로 외형을 꾸밈
            slot.Setup(deck, scrollVisual.GetVisualSO(deck.SO.Rarity), DeckListMode.ViewOnly);
            slot.SetInteractable(false);
            slot.gameObject.SetActive(true);

            // 패널을 강제로 끝까지 올리고 불투명하게 보이게 고정
            RectTransform rect = slot.panelRect;
            CanvasGroup cg = slot.canvasGroup;
            rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, 0f);
            cg.alpha = 1f;
            // Starts at 0.9 scale; AnimateIn and the upgrade calls are expected to bring it back
            // up.
            slot.transform.localScale = Vector3.one * 0.9f; // 가벼운 크기로 시작
        }

        for (int i2 = resultDecks.Count; i2 < upgradeSlots.Count; i2++)
        {
            upgradeSlots[i2].gameObject.SetActive(false);
        }

        panelRoot.SetActive(true);
    }

    private IEnumerator ApplyUpgradeSimultaneously(List<DeckData> upgradedDecks, System.Action onComplete)
    {
        // Waits one frame so the placement is rendered before the 0.7s pause.
        yield return null;
        yield return new WaitForSeconds(0.7f);

        for (int i = 0; i < upgradedDecks.Count; i++)
        {
            if (i < upgradeSlots.Count)
            {
                var slot = upgradeSlots[i];
                var deck = upgradedDecks[i];

                // 슬롯의 데이터와 비주얼을 강화된 레벨에 맞춰 변경
                slot.Setup(deck, scrollVisual.GetVisualSO(deck.SO.Rarity), DeckListMode.Upgrade);
                slot.ActiveOutline();
                slot.ShowFinalUpgradeResultText();
                slot.PlayUpgradeParticle();
            }
        }

        // 연출 대기 시간
        yield return new WaitForSeconds(1.5f);

        leaveBtn.onClick.RemoveAllListeners();
        // onComplete runs here right away, and only once.
        onComplete?.Invoke();
    }

    /// <summary>
    /// 유물 획득 버튼 클릭 시 호출: 유물 아이콘 표시 후 일정 시간 뒤 콜백 실행
    /// </summary>
    public void PlayRelicAcquisition(RelicSO relicSO, System.Action onComplete = null, float scale = 1)
    {
        if (relicAcquisitionSlot == null)
        {
            // A missing slot still calls onComplete, so the caller's flow goes on.
            Debug.LogError("relicAcquisitionSlot이 할당되지 않았음");
            onComplete?.Invoke();
            return;
        }
        HideAllRemoveSlots();
        // 다른 슬롯은 숨김
        ClearAllDeckIcons();
        panelRoot.SetActive(true);
        // 초기 상태
        resultCanvasGroup.alpha = 0f;
        resultCanvasGroup.blocksRaycasts = false;

        // 유물 아이콘 세팅
        relicAcquisitionSlot.SetOwnedRelic(relicSO);
        relicAcquisitionSlot.transform.localScale = Vector3.one * scale;
        relicAcquisitionSlot.gameObject.SetActive(true);

        Sequence seq = DOTween.Sequence();
        relicAcquisitionSlot.InitBRPRelicListItem();
        
        // 1.2초 대기
        seq.AppendInterval(1.2f).OnComplete(() =>
        {
            onComplete?.Invoke(); // 대기 후 결과 처리
        });
    }
    //--------------------------덱 삭제 연출-----------------------------
    public void SetupForRemoveResult(DeckData removedDeck, System.Action onConfirm)
    {
        HideAllRemoveSlots();
        panelRoot.SetActive(true);

        // 1. 덱 삭제 전용 슬롯 활성화
        removeDeckSlotItem.gameObject.SetActive(true);

        // 2. 데이터 세팅 (이 시점엔 이미 전체 덱 목록에서 빠진 데이터임)
        removeDeckSlotItem.Setup(removedDeck, scrollVisual.GetVisualSO(removedDeck.SO.Rarity), DeckListMode.Remove);

        // 3. 연출 시간 설정
        float effectDuration = 1.0f;

        // 4. 결과 처리 코루틴 실행
        StartCoroutine(ShowRemoveResultCoroutine(onConfirm, effectDuration));
    }
    public void PlayMultipleRemoveResult(List<DeckData> removedDecks, System.Action onComplete = null)
    {
        StartCoroutine(AnimateMultipleRemoveSequence(removedDecks, onComplete));
    }
    private IEnumerator AnimateMultipleRemoveSequence(List<DeckData> decksToAnimate, System.Action onComplete)
    {
        panelRoot.SetActive(true);
        resultCanvasGroup.alpha = 0f;

        // Shows at most as many decks as there are removeSlots (5 by default); any extra ones are
        // dropped without a message.
        int maxSlots = Mathf.Min(decksToAnimate.Count, removeSlots.Length);

        for (int i = 0; i < maxSlots; i++)
        {
            var currentSlot = removeSlots[i];
            var deckData = decksToAnimate[i];
            if (currentSlot == null) continue;

            // 1. 해당 슬롯 활성화 및 데이터 세팅
            currentSlot.gameObject.SetActive(true);
            currentSlot.Setup(deckData, scrollVisual.GetVisualSO(deckData.SO.Rarity),DeckListMode.Remove);

            // 슬롯 등장 연출 대기
            yield return new WaitForSeconds(0.45f);

            // 2. 활성화된 해당 슬롯에 파편 연출 재생
            currentSlot.PlayRemoveParticle();
            currentSlot.deckImgObject.SetActive(false);

            // 파편(Particle) 연출 시간 대기
            yield return new WaitForSeconds(0.45f);           

            currentSlot.gameObject.SetActive(false);
        }

        onComplete?.Invoke();
    }
    private IEnumerator ShowRemoveResultCoroutine(System.Action onComplete, float delaySeconds)
    {
        // 이미 보여주고 있는 상태에서 애니메이션 대기
        yield return new WaitForSeconds(delaySeconds);

        // 팝업 파편 연출 발동
        removeDeckSlotItem.PlayRemoveParticle();

        // 삭제된 덱 이미지 숨김
        removeDeckSlotItem.deckImgObject.SetActive(false);

        // 1.5초 동안 사라지는 장면을 감상 후 완전히 종료 처리
        yield return new WaitForSeconds(1.5f);

        onComplete?.Invoke();
    }
    //--------------------------덱 변경 연출-----------------------------
    public void SetupForTransformResult(int slotIndex, DeckData beforeDeck, DeckData afterDeck, System.Action onComplete, float stepDelay = 0.5f)
    {
        // 1. 인덱스 및 슬롯 null 방어
        if (removeSlots == null || slotIndex < 0 || slotIndex >= removeSlots.Length || removeSlots[slotIndex] == null)
        {
            Debug.LogError($"[UIResultDeckListPanel] Reroll 슬롯 인덱스 오류 또는 할당되지 않은 슬롯: Index {slotIndex}");
            onComplete?.Invoke();
            return;
        }

        // 2. 리롤 슬롯 전용 UI 설정
        panelRoot.SetActive(true);
        RemoveDeckSlotItem beforeDeckSlot = removeSlots[slotIndex];
        beforeDeckSlot.gameObject.SetActive(true);

        // 초기 상태: 리롤 전 덱 표시
        beforeDeckSlot.Setup(beforeDeck, scrollVisual.GetVisualSO(beforeDeck.SO.Rarity), DeckListMode.ViewOnly);

        // 3. 리롤 연출 시작
        resultCanvasGroup.alpha = 0f;
        resultCanvasGroup.interactable = false;
        resultCanvasGroup.blocksRaycasts = false;
        leaveBtn.gameObject.SetActive(false);

        StartCoroutine(TransformSequenceCoroutine(beforeDeckSlot, beforeDeck, afterDeck, onComplete, stepDelay));
    }
    /// <summary>
    /// Takes twice the delay overall: the before card shows for one delay, the after card for
    /// another.
    /// </summary>
    private IEnumerator TransformSequenceCoroutine(
        RemoveDeckSlotItem currentSlot,
        DeckData before,
        DeckData after,
        System.Action onComplete,
        float delay)
    {
        // 1. 변경 전 덱(before) 표시 후 대기
        yield return new WaitForSeconds(delay);

        // 2. 변경 연출 시작: 슬롯에 변경 효과 파티클 재생 및 후 데이터로 교체
        currentSlot.AnimateIn(scaleDuration);
        currentSlot.PlayChangeParticle();
        currentSlot.Setup(after, scrollVisual.GetVisualSO(after.SO.Rarity), DeckListMode.Reroll);

        // 3. 변경된 덱(after)을 확인할 시간을 줌
        yield return new WaitForSeconds(delay);

        onComplete?.Invoke();
    }

    private void OnConfirmButtonClicked()
    {
        confirmBtn.gameObject.SetActive(false);
        onConfirmAction?.Invoke();
        Hide();
    }
    /// <summary>
    /// Despawn hands slots to LeanPool even if they were made with Instantiate; both lists are
    /// emptied to match.
    /// </summary>
    private void ClearAllDeckIcons()
    { 
        foreach (UIDeckItemSlot slot in acquisitionSlots)
        {
            Lean.Pool.LeanPool.Despawn(slot.gameObject);
        }
        foreach (UIDeckItemSlot slot in upgradeSlots)
        {
            Lean.Pool.LeanPool.Despawn(slot.gameObject);
        }
        acquisitionSlots.Clear();
        upgradeSlots.Clear();
    }
    public void Hide()
    {
        // 1. 패널 전체를 끕니다.
        panelRoot.SetActive(false);

        // 2. 생성된 덱 아이콘 정리
        ClearAllDeckIcons();

        // 3. 델리게이트 초기화
        onConfirmAction = null;
    }
   
    public void SetupForRemoveResult()
    {
    }
    public void DeactiveRemoveSlotItem()
    {
        removeDeckSlotItem.gameObject.SetActive(false);
    }
    public void HideAllRemoveSlots()
    {
        if (removeSlots == null) return;

        foreach (var slot in removeSlots)
        {
            if (slot != null)
                slot.gameObject.SetActive(false);
        }
    }
}
